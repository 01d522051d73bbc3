/*
 * An IK chain that solves itself every frame after animation (LateUpdate). Costly on many
 * objects, so the object tests report enabled ones.
 */
using UnityEngine;

public class IK2D : SimpleCCD
{
    protected void LateUpdate()
    {
        Process();
    }
}
