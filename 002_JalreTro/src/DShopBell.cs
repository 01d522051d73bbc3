/*
 * Rings on touch: it restarts the ring clip, plays a one-shot sound and calls Signal, setting
 * m_Pressed itself instead of calling the base press handler.
 */
using UnityEngine;

public class DShopBell : ColorDragonCallCenterRadius
{
    [SerializeField] protected Animation m_Animation;
    [SerializeField] protected SoundType m_SoundType;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;

        m_Animation.Stop();
        m_Animation.Play("DShop_BellRing");

        SoundManager.Instance.CreateAudio(m_SoundType, 0.0f, false, transform, true, null);

        Signal();
    }
}
