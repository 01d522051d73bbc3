/*
 * Lets the player pull a flush cord down: the drag moves the cord, a long enough pull or any
 * release flushes once, and the cord then tweens back to rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToiletCord : InteractableObject
{
    [SerializeField]
    protected List<ParticleSystem> m_Flush;

    protected Vector3 m_LastPosition;
    protected bool m_Flushed;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_LastPosition = mousePosition;
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        // Only downward travel counts, clamped to 0..-1.12; e.g. dragging 2 units down gives
        // -1.12, past the -1.1 threshold, so the flush fires once while the cord is held.
        Vector3 diff = mousePosition - m_LastPosition;
        diff.x = 0.0f;
        diff.y = Mathf.Clamp(diff.y, -1.12f, 0.0f);

        transform.localPosition = diff;

        if(diff.y < -1.1f && !m_Flushed)
        {
            FlushToilet();
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        // A short tap that never reached the threshold still flushes on release.
        if(!m_Flushed)
        {
            FlushToilet();
        }

        // Cleared here so the next pull can flush again.
        m_Flushed = false;

        TweenLocalPosition.Begin(gameObject, 0.7f, transform.localPosition, Vector3.zero, null, UITweener.Method.EaseInOut);
    }

    private void FlushToilet()
    {
        foreach(var flush in m_Flush)
        {
            flush.Play();
        }

        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.ToiletFlush, 0.0f, false, transform);

        m_Flushed = true;
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Flushed = false;

        TweenLocalPosition.Begin(gameObject, 0.05f, transform.localPosition, Vector3.zero, null, UITweener.Method.Linear);
    }
}
