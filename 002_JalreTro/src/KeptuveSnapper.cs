/*
 * Runs a heating snapper with an inner holder. Snapping it onto a holder whose transform is named
 * "SHTransKabliukas" empties the inner holder and disables its holder body. Releasing it from that
 * holder enables the body again.
 */
using UnityEngine;

public class KeptuveSnapper : SnapperHeating
{
    [SerializeField] protected SnapperHolder m_InnerSH;
    [SerializeField] protected PhysicsBody m_PhysicsBodySH;

    public override void OnSnappedSilent(SnapperHolder sh)
    {
        base.OnSnappedSilent(sh);
        if (sh.GetSnapperHolderTransformName() == "SHTransKabliukas")
        {
            DropObjects();
            m_PhysicsBodySH.EnableBy(false, GetHashCode().ToString());
        }
    }

    public override void OnReleased(SnapperHolder sh)
    {
        base.OnReleased(sh);
        if (sh.GetSnapperHolderTransformName() == "SHTransKabliukas")
        {
            m_PhysicsBodySH.EnableBy(true, GetHashCode().ToString());
        }
    }

    private void DropObjects()
    {
        // Iterates over a ToArray copy because Release changes the holder's list. Each released
        // object is given a "PostDrag" placement model.
        foreach (Snapper s in m_InnerSH.GetSnappedSnappers().ToArray())
        {
            if (s != null)
            {
                m_InnerSH.Release(s);
                s.GetParentObject().Run<BehaviourModelBase>((bm) => bm.CreatePlacementModel("PostDrag"));
            }
        }
    }
}
