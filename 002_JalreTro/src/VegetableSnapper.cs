/*
 * Adds a fixed tilt about Z to the holder's rotation offset, and the tilt is different for each
 * instance.
 */
using UnityEngine;

public class VegetableSnapper : Snapper
{
    protected Vector3 GetParametricRotation()
    {
        // Example: a hash of 57 gives 57 % 40 = 17, and 17 - 20 = -3 degrees.
        float angleZ = Mathf.Abs((float)GetHashCode()) % 40f - 20f;//-20..20
        return new Vector3(0f, 0f, angleZ);
    }

    public override Vector3 GetRotationOffset(SnapperHolder snapperHolder)
    {
        return base.GetRotationOffset(snapperHolder) + GetParametricRotation();
    }
}
