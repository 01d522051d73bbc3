/*
 * Plain three-float value kept in the save data (positions, euler angles, scales), so the JSON
 * holds x, y and z fields. It converts to and from Vector3 both ways without loss.
 */
using System;
using UnityEngine;

[Serializable]
public struct float3
{
    public float x;
    public float y;
    public float z;

    public float3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static implicit operator float3(Vector3 v)
    {
        return new float3(v.x, v.y, v.z);
    }

    public static implicit operator Vector3(float3 f)
    {
        return new Vector3(f.x, f.y, f.z);
    }
}
