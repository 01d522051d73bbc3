/*
 * Each press plays the fixed sound and, when the array is set, one random extra sound from it,
 * both at the object's transform.
 */
using UnityEngine;

public class AudioOnDown : InteractableObject
{
    [SerializeField]
    protected SoundType m_Sound;
    [SerializeField]
    protected SoundType[] m_RandomSoundFromArray;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        SoundManager.Instance.CreateAudio(m_Sound.m_SoundEnum, 0.0f, false, gameObject.transform, true, null);

        if (m_RandomSoundFromArray != null && m_RandomSoundFromArray.Length != 0)
        {
            // Range(0, 1000000) mod the length picks the index. Example: with 3 entries, 500001
            // gives index 0.
            SoundManager.Instance.CreateAudio(m_RandomSoundFromArray[(UnityEngine.Random.Range(0, 1000000) % m_RandomSoundFromArray.Length)].m_SoundEnum, 0.0f, false, gameObject.transform, true, null);
        }
    }
}
