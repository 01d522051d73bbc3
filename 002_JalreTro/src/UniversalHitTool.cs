/*
 * Drives a hand tool that, while held, collects touched objects carrying a T component and swings
 * a rotor at them in a loop. ColliderEnters adds the touched root to m_Target and starts a fast
 * swing whose finish method is Hit. Hit starts a return swing that finishes in Back, and Back
 * swings again into Hit, so the cycle repeats while targets remain. ActionStay slides the offset
 * transform toward the first target, and CleanTargets, ColliderExits, ActionUp and ResetState all
 * end in StopAction, which empties the list and returns both transforms to rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class UniversalHitTool<T> : InteractableObject where T : UniversalToolHitTarget
{
    [SerializeField]
    protected Transform m_OffsetTransform;
    [SerializeField]
    protected Transform m_RotorTransform;
    [SerializeField]
    protected Vector3 m_Offset;
    [SerializeField]
    protected Transform m_HitPosition;

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);

        CleanTargets();

        if (m_Target.Count > 0)
        {
            // The offset is the first target's position relative to the tool plus m_Offset, with z
            // zeroed so the slide stays in the plane.
            Vector3 vec = m_Target[0].transform.position - transform.position + m_Offset;
            vec.z = 0;
            TweenAdaptive.Begin(m_OffsetTransform.gameObject).Stop().LocalPosition(vec, 0.1f).Go();
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        CleanTargets();

        // Releasing while targets remain ends the swing loop with an animated return to rest.
        if (m_Target.Count > 0)
        {
            StopAction(false);
        }
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        // Only touches made while the tool is pressed count, and the same root can be added more
        // than once, each add restarting the swing.
        if (m_Pressed)
        {
            Transform tr = p.GetRoot().transform;
            T tg = tr.GetComponent<T>();
            if (tg != null && tg.IsAvailable())
            {
                m_Target.Add(tr);
                TweenAdaptive.Begin(m_RotorTransform).Stop().LocalRotation(new Vector3(0, 0, -90), 0.05f).FinishMethod(Hit).Go();
            }
        }
    }

    protected void CleanTargets()
    {
        // Walks backwards so RemoveAt never shifts entries not yet checked; a destroyed target or
        // one whose T reports unavailable is dropped, and removing the last one runs StopAction.
        for (int i = m_Target.Count - 1; i >= 0; i--)
        {
            if (m_Target[i] == null || !m_Target[i].GetComponent<T>().IsAvailable())
            {
                m_Target.RemoveAt(i);

                if (m_Target.Count == 0)
                {
                    StopAction(false);
                }
            }
        }
    }

    protected virtual void Hit()
    {
        TweenAdaptive.Begin(m_RotorTransform).Stop().LocalRotation(Vector3.zero, 0.5f).FinishMethod(Back).Go();
        CleanTargets();

        if (m_Target.Count > 0)
        {
            // Only the first remaining target is struck, at the hit-point transform's world
            // position.
            m_Target[0].GetComponent<T>().Hit(m_HitPosition.position);
        }       
    }

    protected virtual void Back()
    {
        TweenAdaptive.Begin(m_RotorTransform).Stop().LocalRotation(new Vector3(0,0,-90), 0.2f).FinishMethod(Hit).Go();
    }

    public override void ColliderExits(PhysicsBody p)
    {
        Transform tr = p.GetRoot().transform;
        if (m_Target.Remove(tr))
        {
            if (m_Target.Count == 0)
            {
                StopAction(false);
            }
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        if (m_Target.Count > 0)
        {
            StopAction(true);
        }
    }

    protected void StopAction(bool silent)
    {
        m_Target.Clear();

        // silent snaps both transforms to rest for ResetState; otherwise they are tweened back
        // over 0.7 s and 0.2 s.
        if (silent)
        {
            TweenAdaptive.Begin(m_RotorTransform).Stop();
            m_RotorTransform.localEulerAngles = Vector3.zero;
        }
        else
        {
            TweenAdaptive.Begin(m_RotorTransform).Stop().LocalRotation(Vector3.zero, 0.7f).Go();
        }

        if (silent)
        {
            m_OffsetTransform.localPosition = Vector3.zero;
        }
        else
        {
            TweenAdaptive.Begin(m_OffsetTransform.gameObject).LocalPosition(Vector3.zero, 0.2f).Go();
        }

        StopAllCoroutines();
    }

    protected List<Transform> m_Target = new List<Transform>();
}
