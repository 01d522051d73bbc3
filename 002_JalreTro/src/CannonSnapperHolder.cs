/// <summary>
/// Accepts ammo only while the cannon animator is idle and its barrel is ready to fire. A snap
/// starts the firing animation and disables the ammo's physics bodies under this holder's hash-code
/// key.
/// </summary>
public class CannonSnapperHolder : SnapperHolder
{
    [UnityEngine.SerializeField]
    protected CannonAnimator m_Animator;

    public override bool CanSnap(Snapper snapper)
    {
        if (!m_Animator.IsBusy() && m_Animator.IsReadyToFire())
        {
            return base.CanSnap(snapper);
        }
        return false;
    }

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);
        m_Animator.Anim_Start();
        snapper.GetParentObject().RunChilds(delegate (PhysicsBody b)
        {
            b.EnableBy(enable: false, GetHashCode().ToString());
        });
    }
}
