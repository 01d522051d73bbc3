/*
 * Adds bat effects to the action wait sequence. Opening plays a particle burst and two bat sounds,
 * starts a loop that repeats the fly-out sound and looping particles every 6 to 8 seconds, and
 * enables the clickable bats body. Closing disables that body and stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class PandoraBatsActionWait : EnigmaButtonActionWait
{
    [SerializeField]
    protected ParticleSystem m_InitialParticles;
    [SerializeField]
    protected ParticleSystem m_LoopingParticles;
    [SerializeField]
    protected PhysicsBody m_BatsClick;

    public override void Start()
    {
        base.Start();
        // Starts with the click body off under this component's hash key, so it stays off until
        // StartOpen enables it with the same key.
        m_BatsClick.EnableBy(false, GetHashCode().ToString());
    }

    public override void StartOpen()
    {
        base.StartOpen();
        m_InitialParticles.Play();
        SoundManager.Instance.CreateAudio(CastleSounds.Floor1.BatFlyOut, 0.2f, false, base.transform, true);
        SoundManager.Instance.CreateAudio(ForestSounds.Bats, 0.4f, false, base.transform, true);
        StartCoroutine(LoopingBats());
        m_BatsClick.EnableBy(true, GetHashCode().ToString());
    }

    public override void StartClose()
    {
        base.StartClose();
        m_BatsClick.EnableBy(false, GetHashCode().ToString());
        // Ends the LoopingBats loop, which otherwise never exits.
        StopAllCoroutines();
    }

    protected IEnumerator LoopingBats()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(6f, 8f));
            SoundManager.Instance.CreateAudio(CastleSounds.Floor1.BatFlyOut, 0.2f, false, base.transform, true);
            m_LoopingParticles.Play();
        }
    }

    public void BatsOnClick()
    {
        // Stopping first keeps a single loop running, and the restarted loop waits a fresh 6 to 8
        // seconds.
        StopAllCoroutines();
        SoundManager.Instance.CreateAudio(CastleSounds.Floor1.BatFlyOut, 0.2f, false, base.transform, true);
        m_LoopingParticles.Play();
        StartCoroutine(LoopingBats());
    }
}
