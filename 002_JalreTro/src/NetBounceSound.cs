/*
 * Plays one randomly chosen sound from m_BounceSounds at this transform; integer Range excludes
 * its upper bound, so every index is valid.
 */
using System;
using UnityEngine;

public class NetBounceSound : MonoBehaviour
{
    [SerializeField] protected SoundType[] m_BounceSounds;
    private void BounceSound()
    {
        int sound = UnityEngine.Random.Range(0, m_BounceSounds.Length);
        SoundManager.Instance.CreateAudio(m_BounceSounds[sound], 0, false, transform);
    }
}
