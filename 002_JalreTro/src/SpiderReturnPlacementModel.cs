/*
 * After the spider is let go, it climbs back along its thread to local zero under its anchor at 4
 * units per second, then goes to "IdleGround".
 */
using UnityEngine;

public class SpiderReturnPlacementModel : PlacementModelBase
{
    public override void Construct()
    {
        SetProcessing(true);
    }

    public override void Update()
    {
        Transform t = GetTransform();
        t.localPosition = Vector3.MoveTowards(t.localPosition, Vector3.zero, 4 * Time.deltaTime);
        if (t.localPosition == Vector3.zero)
            m_Parent.CreatePlacementModel("IdleGround", string.Empty, null);
    }

    public override void InstantFinalization()
    {
        GetTransform().localPosition = Vector3.zero;
        m_Parent.CreatePlacementModel("IdleGround", string.Empty, null);
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
    }
}
