/*
 * Fills a snapped liquid container with magic liquid, applying stored MagicLiquidParameters and
 * blending the container to a set colour once it is nearly full. A snap or RefreshSnaped restarts
 * the pour, and a click starts it only when idle. Release or disabling the component closes the
 * two-state fill animation and silences audio and particles. SetLiquidColor and
 * SaveLiquidParameters set up what the next pour uses, and m_Coroutine marks whether a pour is
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicPotSnapperHolder : SnapperHolder
{
    [SerializeField] protected Color m_FillLiquidColor;
    [SerializeField] protected OptiTwoStateAnimationController m_FillAnimation;
    [SerializeField] protected ParticleSystem m_LiquidParticles;


    /// <summary>
    /// Set by SaveLiquidParameters, or created by the first pour that finds it null, and then given
    /// to every container this holder fills.
    /// </summary>
    protected MagicLiquidParameters m_LiquidPars;

    protected AudioElement m_Audio;
    protected Coroutine m_Coroutine;

    protected override void SnapSilent(Snapper snapper)
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            if (m_Audio != null) { m_Audio.Stop(); }
            m_LiquidParticles.EnableEmission(false);
            m_Coroutine = null;
        }

        m_Coroutine = StartCoroutine(PouringCoroutineMethod());
    }
    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);

            m_FillAnimation.Play(false, false);

            if (m_Audio != null) { m_Audio.Stop(); }
            m_LiquidParticles.EnableEmission(false);
            m_Coroutine = null;
        }
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        if (m_Coroutine == null)
        {
            m_Coroutine = StartCoroutine(PouringCoroutineMethod());
        }
    }

    private IEnumerator PouringCoroutineMethod()
    {
        // Play(true, ...) opens the fill animation, and every way out of the pour plays it with
        // false to close it again.
        m_FillAnimation.Play(true, false);

        yield return new WaitForSeconds(0.2f);

        m_LiquidParticles.EnableEmission(true);

        m_Audio = SoundManager.Instance.CreateAudio(CastleSounds.WaterLoop, 0, false, transform);


        List<Snapper> snappers = GetSnappedSnappers();
        LiquidContainer destinationLC = null;

        if (snappers[0] != null)
        {
            destinationLC = snappers[0].GetComponent<LiquidContainer>();
        }

        if (destinationLC != null)
        {
            if (m_LiquidPars == null)
            {
                m_LiquidPars = new MagicLiquidParameters();
            }
            destinationLC.SetLiquidParameters(m_LiquidPars);

            float time = 2;
            // The loop runs while the container is below 100 or time remains. It therefore lasts
            // at least two seconds and keeps going past them until the container is full.
            while (destinationLC.GetLiquidFillRate() < 100 || time > 0)
            {
                time -= Time.deltaTime;
                destinationLC.ChangeLiquidLevel(15, null, m_LiquidPars, m_FillLiquidColor, true);

                // Once the fill rate is above 99, SetColor receives time / 2; for example, with
                // 0.6 s left that is 0.3.
                if (destinationLC.GetLiquidFillRate() > 99)
                {
                    destinationLC.SetColor(m_FillLiquidColor, time / 2);
                }

                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        m_FillAnimation.Play(false, false);


        if (m_Audio != null) { m_Audio.Stop(); }
        m_LiquidParticles.EnableEmission(false);
        m_Coroutine = null;
    }

    public void SetLiquidColor(Color c)
    {
        m_FillLiquidColor = c;
        // The particle start colour is also tinted, so the spray matches the liquid.
        m_LiquidParticles.SetStartColor(c);
    }
    public void SaveLiquidParameters(MagicLiquidParameters p)
    {
        m_LiquidPars = p;
    }

    public void RefreshSnaped()
    {
        // Stops every coroutine on this component, not only m_Coroutine, before restarting the
        // pour.
        StopAllCoroutines();
        if (m_Audio != null) { m_Audio.Stop(); }
        m_Coroutine = StartCoroutine(PouringCoroutineMethod());
    }
    public void OnDisable()
    {
        // Whenever the component is disabled, resets the fill animation, sound, particles and the
        // running marker, so the next snap or click can start a new pour.
        m_FillAnimation.Play(false, false);
        if (m_Audio != null) { m_Audio.Stop(); }
        m_LiquidParticles.EnableEmission(false);
        m_Coroutine = null;
    }
}
