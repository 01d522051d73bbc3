/*
 * Catch zone: Hub parents the candidate catchers, and Right picks the horizontal direction it
 * catches.
 */
using UnityEngine;

public class PandoraBallCatchingMarker : PandoraBallMarker
{
    [SerializeField] public Transform Hub;
    [SerializeField] public bool Right;
}
