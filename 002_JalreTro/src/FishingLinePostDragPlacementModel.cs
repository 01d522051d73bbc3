/*
 * After a drag, starts collision tracking on the hook collider and refreshes that collider every
 * frame until the state ends.
 */
using UnityEngine;

public class FishingLinePostDragPlacementModel : PlacementModelBase
{
    public override void Construct()
    {
        SetProcessing(true);          

        PhysicsBody body = ((FishingLineDynamicBehaviour)m_Parent).GetCollider();
        // The collider is switched off and on again around the start of tracking, under this
        // model's hash key.
        body.EnableBy(false, GetHashCode().ToString());
        body.StartCollisionTracking(PhysicsBodyType.Others);
        body.EnableBy(true, GetHashCode().ToString());

        m_Parent.GetComponent<FishingLogic>().PlayIdleAnimation();
    }

    public override void Update()
    {
        // Makes sure server is aware of bodies position on client
        ((FishingLineDynamicBehaviour)m_Parent).GetCollider().Refresh();
    }

    public override void Destruct()
    {
        base.Destruct();

        SetProcessing(false);

        ((FishingLineDynamicBehaviour)m_Parent).GetCollider().StopCollisionTracking();
    }
}
