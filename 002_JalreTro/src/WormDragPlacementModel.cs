/*
 * While the worm is dragged, pulls the end of its curve toward the pointer, clamped to the
 * behaviour model's box and with the distance compressed, and limits camera following to 5 units
 * from the anchor. The anchor is the transform's parent as recorded in Construct, and Destruct
 * reattaches the transform to it.
 */
using UnityEngine;

public class WormDragPlacementModel : StandardDraggingPlacementModel
{
    protected Transform m_PrevParent;
    protected BezierCurve m_Curve;

    public override void Construct()
    {
        m_PrevParent = GetTransform().parent;

        m_Curve = GetTransform().parent.Find("Curve").GetComponent<BezierCurve>();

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

        mousePosition = ((WormDynamicBehaviourModel)m_Parent).LimitBox(mousePosition);

        Vector3 disp = mousePosition - m_PrevParent.position;

        disp.z = 0f;

        float mag = disp.magnitude;

        Vector3 forward = disp / mag;

        disp = forward;

        // The reach is 1 plus the square root of the pointer distance, so a pointer 4 units away
        // puts the end 3 units from the anchor.
        disp = disp + forward * Mathf.Pow(mag, 0.5f);

        Vector3 point = m_PrevParent.position + disp;
        point.z = ((WormDynamicBehaviourModel)m_Parent).GetZet();

        m_Curve.SetLastPoint(point);
    }

    protected override void MoveCamera(Vector3 worldPos)
    {
        float limit = 5f;

        Vector2 disp = worldPos - m_PrevParent.position;

        // A target beyond 5 units is pulled back along the same direction, so 8 units becomes 5,
        // and its z is kept.
        if(disp.magnitude > limit)
        {
            worldPos = GameObjectHelper.SetZ(m_PrevParent.position + (Vector3)(disp.normalized * limit), worldPos.z);
        }

        base.MoveCamera(worldPos);
    }
}
