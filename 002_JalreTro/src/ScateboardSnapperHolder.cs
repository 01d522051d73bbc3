/*
 * Holds the rider on the skateboard. A silent snap freezes every non-static physics body under the
 * board, keyed by this holder's hash code, and zeroes the board's inertia vector. A full Snap then
 * gives the board a PostDrag placement. Release sets PostDrag again and re-enables those bodies
 * under the same key.
 */
using UnityEngine;

public class ScateboardSnapperHolder : SnapperHolderAnimation
{
    [SerializeField] protected Transform m_Model;
    [SerializeField] protected Transform m_Rot;

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);

        SnapPlacement();
    }

    protected virtual void SnapPlacement()
    {
        GetParentObject().Run<BehaviourModelBase>(delegate (BehaviourModelBase b)
        {
            b.UnLockForced();
            b.CreatePlacementModel("PostDrag", string.Empty, null);
        });
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        GetParentObject().RunChildsObjectScope<PhysicsBody>(delegate (PhysicsBody b)
        {
            // Static bodies are skipped here. Release re-enables every body under the key, static
            // ones included.
            if (b.GetBodyType() != PhysicsBodyType.StaticInteraction)
                b.EnableBy(false, this.GetHashCode().ToString());
        });

        GetParentObject().Run<LeviathanInertionBehaviourModel>(delegate (LeviathanInertionBehaviourModel m)
        {
            m.SetInertionVector(Vector3.zero);
        });
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        GetParentObject().Run<BehaviourModelBase>(delegate (BehaviourModelBase m)
        {
            m.CreatePlacementModel("PostDrag", string.Empty, null);
        });

        GetParentObject().RunChildsObjectScope<PhysicsBody>(delegate (PhysicsBody b)
        {
            b.EnableBy(true, this.GetHashCode().ToString());
        });
    }
}
