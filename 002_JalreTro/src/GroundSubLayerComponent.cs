/*
 * Adjusts how an object is placed on a ground layer according to the layer's SubLayerType. Only
 * Sand changes the pose. The instance method shifts the position by this component's displacement
 * and takes its local rotation, while the static method only adds a random tilt. The static model
 * method maps Ocean, Pool and Clouds to fixed idle model names. Scale is passed in to both pose
 * methods but neither changes it.
 */
using UnityEngine;
using System;

public class GroundSubLayerComponent : InteractableObject
{
    [SerializeField] protected Transform m_Transform;

    public virtual void UpdatePositionRotationScale(GroundSubLayer layer, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
    {
        switch (layer.GetSubLayerType())
        {
            case SubLayerType.Normal:
            case SubLayerType.Ocean:
            case SubLayerType.Pool:
            case SubLayerType.Clouds:
                {
                break;
                }
            case SubLayerType.Sand:
                {
                position += GetPositionDisplacement();
                // Here the rotation is replaced, not added to.
                rotation = GetRotation();

                break;
                }
        }
    }

    public static void StaticUpdatePositionRotationScale(GroundSubLayer layer, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
    {
        switch (layer.GetSubLayerType())
        {
            case SubLayerType.Normal:
            case SubLayerType.Ocean:
            case SubLayerType.Pool:
            case SubLayerType.Clouds:
                {
                    break;
                }
            case SubLayerType.Sand:
                {

                    // Random.Range with floats includes both ends, so the z tilt can be any value
                    // from -10 to 10 degrees.
                    rotation += new Vector3(0, 0, UnityEngine.Random.Range(-10.0f, 10.0f));

                    break;
                }
        }
    }

    public Vector3 GetPositionDisplacement()
    {
        // Undoes m_Transform's local offset, adds the Ground offset of each ObjectBottom that Run
        // passes in, then rotates the sum by m_Transform's local rotation. For example,
        // localPosition (1,0,0), offset (0,0.5,0) and a 90 degree z rotation give (-1,0.5,0),
        // which turns to (-0.5,-1,0).
        Vector3 displacement = -m_Transform.localPosition;
        Run<ObjectBottom>(delegate (ObjectBottom b)
        {
            displacement += b.GetOffset(ObjectBottomType.Ground);
        });

        Quaternion rot;
        // Setting eulerAngles afterwards fills in the whole quaternion, so the default starting
        // value does not carry over.
        rot = default(Quaternion);
        rot.eulerAngles = m_Transform.localEulerAngles;

        displacement = rot * displacement;

        return displacement;
    }

    public Vector3 GetRotation()
    {
        return m_Transform.localEulerAngles;
    }

    public static void StaticCalcNextPlacementModelForLayer(GroundSubLayer layer, ref string model)
    {
        switch (layer.GetSubLayerType())
        {
            // Normal and Sand leave the caller's model unchanged.
            case SubLayerType.Normal:
            case SubLayerType.Sand:
                {
                   break;
                }

            case SubLayerType.Ocean:
                {
                    model = "IdleOcean";

                    break;
                }

            case SubLayerType.Pool:
                {
                    model = "IdlePool";

                    break;
                }

            case SubLayerType.Clouds:
                {
                    model = "IdleClouds";

                    break;
                }

        }
    }
}
