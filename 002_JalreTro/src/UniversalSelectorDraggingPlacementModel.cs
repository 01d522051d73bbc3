/*
 * Placement model used while a finger is down on a selector. It forwards down, stay and up to
 * every UniversalSelectorBase child, turns finger motion into scrolling, and on release asks for
 * the 'IdleGround' model.
 */
using UnityEngine;


public class UniversalSelectorDraggingPlacementModel : StandardDynamicPlacementModel
{
    protected Vector3 m_StartDragPosition;

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        RunChilds<UniversalSelectorBase>((c) => { c.ActionDown(worldPos, index); });
        m_StartDragPosition = worldPos;
    }

    public override void InputActionStay(Vector2 worldPos)
    {
        RunChilds<UniversalSelectorBase>((c) => { c.ActionStay(worldPos); });
        ProcessMovement(worldPos);
    }

    public override void InputActionUp(Vector2 worldPos)
    {
        RunChilds<UniversalSelectorBase>((c) => { c.ActionUp(worldPos); });
        Run<BehaviourModelBase>((c) => { c.CreatePlacementModel("IdleGround", string.Empty, null); });
    }

    protected virtual void ProcessMovement( Vector3 mousePosition )
    {
        // Deltas are incremental because the stored position advances on each call. The delta is
        // negated: a finger moving right by 0.5 at scale 2 lowers the window position by 1, so the
        // strip follows the finger.
        Vector3 dif = mousePosition - m_StartDragPosition;
        m_StartDragPosition = mousePosition;
        dif *= CameraControll.Instance.GetOrthoFinalScale();
        RunChilds<UniversalSelectorBase>( ( b ) => { b.WindowDisplace( -dif ); } );
    }
}
