/*
 * Holder for keys on the leg. It turns off each snapped key's physics bodies and turns them back
 * on when the key is released. Both calls use this holder's hash code as the key, so they pair up.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class KeyLegSH : SnapperHolder
{
    [SerializeField]
    protected VerletController m_Controller;

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        snapper.RunChilds<PhysicsBody>(delegate (PhysicsBody b)
        {
            b.EnableBy(false, GetHashCode().ToString());
        });
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        snapper.RunChilds<PhysicsBody>(delegate (PhysicsBody b)
        {
            b.EnableBy(true, GetHashCode().ToString());
        });
    }
}
