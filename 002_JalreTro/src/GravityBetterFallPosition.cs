/*
 * Tuning read by GravityManager when probing lower landing points on this collider.
 */
using UnityEngine;

public class GravityBetterFallPosition : MonoBehaviour
{
    public int Count;
    public float Step;
    public bool UseOnlyThisCollider;
}
