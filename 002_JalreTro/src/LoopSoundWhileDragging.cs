/*
 * Plays a looping sound while the object is dragged. The sound pauses when the per-frame movement
 * is small, and its volume scales with drag speed.
 */
using UnityEngine;

public class LoopSoundWhileDragging : AudioLoopOnDown
{
    [SerializeField]
    protected float m_DistanceDiv = 10;
    [SerializeField]
    protected float m_VolumeMul = 2.5f;

    protected Vector3 m_LastPosition;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        // A drag measures from where it starts, not from where the last one ended.
        m_LastPosition = transform.position;
        m_Audio?.Pause(false);
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        Vector3 v = transform.position - m_LastPosition;
        v.z = 0;

        Drag(v);
        m_LastPosition = transform.position;
    }

    protected virtual void Drag(Vector3 distance)
    {
        // A move of 0.05 units or less in a frame, or disabled sound, pauses it.
        bool b = distance.magnitude > 0.05f && m_SoundEnabled;
        m_Audio?.Pause(!b);

        if (b)
        {
            Vector3 v = distance / Time.deltaTime;
            v.z = 0;
            // Speed divided by m_DistanceDiv, capped at 1, then times m_VolumeMul. With the
            // defaults, speed 5 gives 0.5 × 2.5 = 1.25.
            float volume = Mathf.Min(v.magnitude / m_DistanceDiv, 1) * m_VolumeMul;
            m_Audio?.SetParameter(new Volume(volume));
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_Audio?.Pause(true);
    }
}
