/*
 * Plays the configured sound once each time the object is released, after the base release
 * handling.
 */
using UnityEngine;

public class AudioOnUp : InteractableObject
{
    [SerializeField]
    protected SoundType m_Sound;

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        SoundManager.Instance.CreateAudio(m_Sound.m_SoundEnum, 0.0f, false, gameObject.transform, true, null);
    }
}
