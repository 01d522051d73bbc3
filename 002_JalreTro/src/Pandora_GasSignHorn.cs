/*
 * Blows a horn on click. A press marks the horn pressed and, unless the HornBlow clip is already
 * playing, starts that clip and signals. Signal plays the configured sound before the base signal,
 * so clicks during a blow add no sound or signal.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class Pandora_GasSignHorn : ColorDragonCallCenterRadius
{
    [SerializeField]
    protected UnityEngine.Animation m_Animation;
    [SerializeField]
    protected SoundType m_SoundType;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        m_Pressed = true;
        if (!m_Animation.IsPlaying("HornBlow"))
        {
            m_Animation.Play("HornBlow");
            Signal();
        }
    }

    public override void Signal()
    {
        SoundManager.Instance.CreateAudio(m_SoundType, 0f, false, base.transform, true);
        base.Signal();
    }
}
