/*
 * Parameter bundle for a dragging placement: finger index, offset, centring flag and speed, stored
 * as given.
 */
using UnityEngine;

public class DraggingPlaceModelParams : PlacementModelBaseParams
{
    public int FingerIndex;
    public Vector2 Offset;
    public bool Centrise;
    public float Speed;

    public DraggingPlaceModelParams(int index, Vector2 offset, bool centrise, float speed)
    {
        FingerIndex = index;
        Offset = offset;
        Centrise = centrise;
        Speed = speed;
    }
}
