/*
 * Accepts only leg mounts, names its attach transform MLegTrans, and passes the configured leg
 * width to the mount when mounted.
 */
using UnityEngine;

public class CharacterLegTrigger : CharacterTrigger
{
    [SerializeField] protected float m_LegWidth = 1f;

    public override bool CanMount(Mount mount)
    {
        if (!(mount is LegMount))
            return false;

        return base.CanMount(mount);
    }

    public override string GetTriggerTransformName()
    {
        return "MLegTrans";
    }

    public override void MountSilent(Mount mount)
    {
        base.MountSilent(mount);

        ((LegMount)mount).SetWidth(m_LegWidth);
    }
}
