/*
 * Bounce surface: Reflection scales the inertia after a bounce, and PositiveX and NegativeX choose
 * which directions it stops.
 */
using UnityEngine;

public class PandoraBallColliderMarker : PandoraBallMarker
{
    [SerializeField] public float Reflection = 0.5f;
    [SerializeField] public bool PositiveX = true;
    [SerializeField] public bool NegativeX = true;
}
