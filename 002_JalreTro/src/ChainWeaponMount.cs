/*
 * Starts the CatBall chain running when a character mounts silently, and stops it on unmount.
 */
using UnityEngine;


	
public class ChainWeaponMount : ArmsUpMount
{
    [SerializeField]
    protected CatBall m_Chain;

    public override void OnMountedSilent(CharacterTrigger trigger)
    {
        base.OnMountedSilent(trigger);

        m_Chain.Run(true);
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);

        m_Chain.Run(false);
    }
}
