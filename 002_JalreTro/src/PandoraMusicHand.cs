/*
 * Touch-driven hand: pressing marks it pressed and plays Run, releasing returns to Idle after the
 * base release, and each Signal plays the configured sound before the base signal handling.
 */
using UnityEngine;

public class PandoraMusicHand : ColorDragonCallCenterRadius
{
    [SerializeField]
    protected Animation m_Animation;

    [SerializeField]
    protected SoundType m_SoundType;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;
        m_Animation.CrossFade("Run", 0.3f);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Animation.CrossFade("Idle", 0.3f);
    }

    public override void Signal()
    {
        SoundManager.Instance.CreateAudio(m_SoundType, 0.0f, false, transform, true);

        base.Signal();
    }
}
