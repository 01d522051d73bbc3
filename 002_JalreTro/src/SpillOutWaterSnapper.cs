/*
 * Container that empties itself with a tinted splash and a sound when it is snapped onto a holder
 * whose transform name matches the configured name.
 */
using System.Collections;
using UnityEngine;

public class SpillOutWaterSnapper : Snapper
{
    [SerializeField]
    protected LiquidContainerVisual m_Liquid;
    [SerializeField]
    protected Transform m_EffectPositionTransform;
    [SerializeField]
    protected string m_SnapName;

    public override void OnSnappedSilent(SnapperHolder snapperHolder)
    {
        base.OnSnappedSilent(snapperHolder);

        if (snapperHolder.GetSnapperHolderTransformName() == m_SnapName)
        {
            this.SpillWater();
        }
    }

    public void SpillWater()
    {
        // Empty containers skip the spill entirely.
        if (m_Liquid.GetLiquidFillRate() > 0)
            this.StartCoroutine(this.SpillMethod(0.3f));

    }

    protected IEnumerator SpillMethod(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The colour is read after the delay, so the splash matches the liquid at the moment of
        // the spill.
        Color c = m_Liquid.GetColor();

        foreach (ParticleSystem p in ParticleManager.CreateEffect(ParticleType.WaterSplashEffect, m_EffectPositionTransform.position, null, 2f).GetComponentsInChildren<ParticleSystem>())
        {
            var main = p.main;
            main.startColor = c;
        }

        SoundManager.Instance.CreateAudio(CastleSounds.WaterSplash, 0f, false, this.transform, true);

        // Filling to 0 with the same colour empties the container.
        m_Liquid.Fill(0, c);
    }

    public override void ResetState()
    {
        base.ResetState();
        // Cancels a spill that is still waiting on its delay.
        this.StopAllCoroutines();
    }
}
