/*
 * Switches the gun between idle and running looks. On press or silent mount it crossfades to the
 * run clip over 0.5 seconds and turns particle emission on. On release or unmount it returns to
 * idle with emission off. OnEnable reapplies the look from IsMounted when the object is activated.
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
public class MagicGun3Mount : ArmsUpMount
{
    [SerializeField]
    protected UnityEngine.Animation m_Animation;
    [SerializeField]
    protected string m_IdleName;
    [SerializeField]
    protected string m_RunName;
    [SerializeField]
    protected Transform m_Particles;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        ToggleAnim(true);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        ToggleAnim(false);
        base.ActionUp(mousePosition);
    }

    public override void OnMountedSilent(CharacterTrigger trigger)
    {
        base.OnMountedSilent(trigger);
        ToggleAnim(true);
    }

    public override void OnUnMounted(CharacterTrigger ct)
    {
        base.OnUnMounted(ct);
        ToggleAnim(false);
    }

    protected void ToggleAnim(bool anim)
    {
        // A single flag picks both the clip and the emission state, so the animation and particles
        // always agree.
        m_Animation.CrossFade((!anim) ? m_IdleName : m_RunName, 0.5f);
        AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(m_Particles, delegate (ParticleSystem p)
        {
            Extensions.EnableEmission(p, anim);
        });
    }

    private void OnEnable()
    {
        ToggleAnim(IsMounted());
    }
}
