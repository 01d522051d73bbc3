/*
 * Switches a cup between flying and idle. The flying state shows rays, turns on particles and
 * cross-fades to CupFly over 0.5 s. Taken switches these effects off only once. After PostLoad,
 * m_Taken is already true, so later Taken calls do nothing.
 */
using UnityEngine;

public class PandoraCupAnimator : InteractableObject
{
    [SerializeField]
    protected Animation m_FlyAnimation;
    [SerializeField]
    protected Transform m_CupParticles;
    [SerializeField]
    protected Transform m_CupRays;

    protected bool m_Taken;

    public void Taken()
    {
        if (!m_Taken)
        {
            m_Taken = true;
            SetAnimation(false);
        }
    }

    public void SetAnimation(bool e)
    {
        m_CupRays.gameObject.SetActive(e);
        // Applies to every ParticleSystem under m_CupParticles.
        StaticRunChilds<ParticleSystem>(m_CupParticles, (p) => { p.EnableEmission(e); });
        m_FlyAnimation.CrossFade(e ? "CupFly" : "CupIdle", 0.5f);
    }

    public override void PostLoad()
    {
        m_Taken = true;
        SetAnimation(false);
    }
}
