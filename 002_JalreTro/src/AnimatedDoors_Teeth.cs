/*
 * After the base finish handling, plays closing particles and the teeth sound if every check
 * holder is filled, at most once per 5 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatedDoors_Teeth : AnimatedDoors
{
    [SerializeField]
    protected List<SnapperHolder> m_SnapperHolderForCheck;
    [SerializeField]
    protected ParticleSystem m_ClosedParticles;

    protected float m_lastTime;

    protected override void AnimationFinished(bool on)
    {
        base.AnimationFinished(on);
        // Time.time starts near 0 and m_lastTime starts at 0, so finishes in the first 5 seconds
        // are also skipped. The timestamp updates whether or not the holders are full.
        if(Time.time - m_lastTime<5)
        {
            return;
        }
        m_lastTime = Time.time;
        var value = true;
        // An empty check list leaves value true.
        foreach (var sh in m_SnapperHolderForCheck)
        {
            if (sh.GetAnySnappedSnapper() == null)
            {
                value = false;
            }
        }

        if(value)
        {
            m_ClosedParticles.Play();
            SoundManager.Instance.CreateAudio(MountainSounds.Floor1.ElevatorClosedTeeth, 0, false, transform);
        }
    }
}
