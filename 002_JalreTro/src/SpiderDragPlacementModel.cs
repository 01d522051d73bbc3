/*
 * Spider drag tethered to the spider's previous parent. Movement beyond 2 units from the parent is
 * shortened by a square root, and the camera target is kept within 5 units of the parent. The
 * previous parent is restored on Destruct.
 */
using UnityEngine;

public class SpiderDragPlacementModel : StandardDraggingPlacementModel
{
    protected Transform m_PrevParent;

    public override void Construct()
    {
        // Captured before base.Construct, so it holds the parent from before the drag.
        m_PrevParent = GetTransform().parent;
        base.Construct();
    }

    public override void Destruct()
    {
        base.Destruct();
        GetTransform().parent = m_PrevParent;
    }

    protected override void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        base.ProcessMovement(mousePosition, instant);
        
        Vector3 prt = mousePosition - m_PrevParent.position;
        float z = mousePosition.z;
        
        prt.z = 0;
        
        float mag = prt.magnitude;
        float free = 2;
        
        // Within 2 units of the parent, the base movement stands unchanged.
        if (mag > free)
        {
            Vector3 dir = prt / mag;
            prt = dir * free;
            // Example: a pointer 6 units away puts the spider 2 + √4 = 4 units from the parent.
            prt += dir * Mathf.Pow(mag - free, 0.5f);

            Vector3 final = m_PrevParent.position + prt;
            // Keeps the pointer's z instead of the parent's.
            final.z = z;
            GetTransform().position = final;
        }
    }

    protected override void MoveCamera(Vector3 worldPos)
    {
        float allowedMagnitude = 5;
        Vector2 prt = worldPos - m_PrevParent.position;
        if (prt.magnitude > allowedMagnitude)
        {
            // Example: a target 8 units away is pulled back to 5 units along the same direction,
            // keeping its original z.
            worldPos = (m_PrevParent.position + (Vector3)prt.normalized * allowedMagnitude).SetZ(worldPos.z);
        }
        base.MoveCamera(worldPos);
        
    }
}
