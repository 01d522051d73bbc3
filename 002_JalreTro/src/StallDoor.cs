/*
 * Swings a stall door with a rotation tween and reports it to the closet through AddHider, keyed
 * by the door's hash code.
 */
using UnityEngine;

public class StallDoor : Simple2StateObjectWithActionDown
{
    [SerializeField]
    protected TweenRotationLinear m_RotateTween;
    [SerializeField]
    protected SoundType m_OpenSound;
    [SerializeField]
    protected SoundType m_CloseSound;
    [SerializeField]
    protected Closet m_Closet;

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        // A silent change snaps the door over in 0.05 s instead of swinging for 0.8 s.
        m_RotateTween.duration = silent ? 0.05f : 0.8f;
        m_RotateTween.Play(m_On);
        m_RotateTween.onFinished = () => RotationFinished(on);

        if (!silent)
        {
            SoundManager.Instance.CreateAudio(m_On ? m_OpenSound.m_SoundEnum : m_CloseSound.m_SoundEnum, 0.0f, false, this.transform);
        }

        // Opening reports false to the closet at once, while closing reports true only in
        // RotationFinished, after the door is fully shut.
        if (on)
        {
            m_Closet.AddHider(GetHashCode(), !on);
        }
    }

    protected void RotationFinished(bool on)
    {
        // Child polygons are rebuilt once rotation stops, so they match the door's final angle.
        RunChilds<PhysicsPolygon>(p => p.ConvertPolygon());

        if(!on)
        {
            m_Closet.AddHider(GetHashCode(), !on);
        }
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        base.ApplyState(data);

        if(m_On)
        {
            m_Closet.AddHider(GetHashCode(), false);
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Closet.AddHider(GetHashCode(), true);
    }
}
