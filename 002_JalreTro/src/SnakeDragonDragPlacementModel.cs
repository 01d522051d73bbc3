/*
 * Lets the player drag the dragon's head. On start the neck stops following its animation and the
 * jaw opens with fire; on end the jaw closes, the fire stops and the transform's earlier parent is
 * restored after the base teardown. Each movement step sends the dragging transform to the
 * pointer, held within a set radius of the centre, and outside displacement is ignored.
 */
using UnityEngine;

public class SnakeDragonDragPlacementModel : StandardStaticdraggingPlacementModel
{
    protected Transform m_PrevParent;

    public override void Construct()
    {
        m_PrevParent = GetTransform().parent;
        m_Parent.Run<SnakeDragonNeckCenter>(c => c.SetAnimationAsTarget(false));
        this.Run<SnakeDragonNeckCenter>(c =>
        {
            c.OpenJaw(true);
            c.SetFire(true);
        });

        base.Construct();
    }

    public override void Destruct()
    {
        base.Destruct();

        this.Run<SnakeDragonNeckCenter>(c =>
        {
            c.CloseJaw(true);
            c.SetFire(false);
        });

        var tr = GetTransform();
        tr.parent = m_PrevParent;
    }

    protected override void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        var par = ((SnakeDragonDynamicBehaviour)m_Parent);

        var dragging = par.GetDraggingTransform();

        // The clamp is measured in XY. With centre (0,0,0), max distance 3 and pointer (6,8,0),
        // the length is 10, so dir is scaled by 0.3 and the target becomes (1.8,2.4,0).
        var dir = (mousePosition - par.GetCenterPosition());
        var mag = ((Vector2)dir).magnitude;
        if (mag > par
            .GetMaxDistance())
        {
            dir *= par.GetMaxDistance() / mag;
            mousePosition = par.GetCenterPosition() + dir;
        }

        dragging.position = mousePosition;
        // Local Z is zeroed and the point is raised 1.2 units on the local Y axis.
        dragging.localPosition = dragging.localPosition.SetZ(0) + new Vector3(0, 1.2f, 0);
    }

    public override void Displace(Vector2 displace)
    {
    }
}
