/*
 * JSON record of TransformSaveLoad: for each child, by index, its name and its local position,
 * euler rotation and scale.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformSaveLoadData
{
    public string[] Path;
    public Vector3[] Position;
    public Vector3[] Rotation;
    public Vector3[] Scale;
}
