/*
 * Extends the enigma action wait with particle emission. Every particle system under m_Particles
 * starts emitting when opening begins and stops when closing begins, after the base timing and
 * physics changes.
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
public class PandoraLegActionWait : EnigmaButtonActionWait
{
    [SerializeField]
    protected Transform m_Particles;

    public override void StartOpen()
    {
        base.StartOpen();
        AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(m_Particles, delegate (ParticleSystem p)
        {
            Extensions.EnableEmission(p, true);
        });
    }

    public override void StartClose()
    {
        base.StartClose();
        AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(m_Particles, delegate (ParticleSystem p)
        {
            Extensions.EnableEmission(p, false);
        });
    }
}
