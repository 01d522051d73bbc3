/*
 * Pours a fixed colour into the liquid container snapped here, with a fill animation, particles
 * and a looping water sound. A snap starts a full pour, and a click starts a short spill only when
 * nothing is running. A release or a new snap stops the running coroutine and silences the sound
 * and particles. m_Coroutine is the single shared marker of a running effect, and each coroutine
 * clears it when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LiquidFillSnapperHolder : SnapperHolder
{
    [SerializeField] protected Color m_FillLiquidColor;
    [SerializeField] protected Animation m_FillAnimation;
    [SerializeField] protected ParticleSystem m_LiquidParticles;
    protected AudioElement m_Audio;
    protected Coroutine m_Coroutine;

    /// <summary>
    /// Any running effect is stopped first, so two coroutines never drive the same audio and
    /// particles.
    /// </summary>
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
            if (m_Audio != null) { m_Audio.Stop(); }
            m_LiquidParticles.EnableEmission(false);
            m_Coroutine = null;
        }
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_FillAnimation.Play();

        // A click during a pour leaves the pour running, though the fill animation still restarts.
        if (m_Coroutine == null)
        {
            m_Coroutine = StartCoroutine(ShortSpillOnClick());
        }
    }

    private IEnumerator PouringCoroutineMethod()
    {
        yield return new WaitForSeconds(0.5f);

        m_FillAnimation.Play();

        yield return new WaitForSeconds(0.2f);

        m_LiquidParticles.EnableEmission(true);

        // Kept in m_Audio so that Release or a new snap can stop this loop early.
        m_Audio = SoundManager.Instance.CreateAudio(CastleSounds.WaterLoop, 0, false, transform);


        List<Snapper> snappers = GetSnappedSnappers();
        LiquidContainer destinationLC = null;

        // Only the first snapped snapper is filled.
        if (snappers[0] != null)
        {
            destinationLC = snappers[0].GetComponent<LiquidContainer>();
        }

        if (destinationLC != null)
        {
            // For about two seconds ChangeLiquidLevel is called with 10 once per frame, so the
            // number of calls depends on frame rate: roughly 120 at 60 frames per second.
            float time = 2;
            while (time > 0)
            {
                time -= Time.deltaTime;
                destinationLC.ChangeLiquidLevel(10, null, null, m_FillLiquidColor, true);
                yield return null;
            }
        }
        else
        {
            // With no container found, the effect still runs for a similar length before it shuts
            // off.
            yield return new WaitForSeconds(1.5f);
        }

        if (m_Audio != null) { m_Audio.Stop(); }
        m_LiquidParticles.EnableEmission(false);
        m_Coroutine = null;
    }
    private IEnumerator ShortSpillOnClick()
    {
        // A click gives a 0.2 s delay, then 0.5 s of particles and sound, and moves no liquid.
        yield return new WaitForSeconds(0.2f);

        m_LiquidParticles.EnableEmission(true);


        m_Audio = SoundManager.Instance.CreateAudio(CastleSounds.WaterLoop, 0, false, transform);

        yield return new WaitForSeconds(0.5f);

        if (m_Audio != null) { m_Audio.Stop(); }
        m_LiquidParticles.EnableEmission(false);
        m_Coroutine = null;
    }
}
