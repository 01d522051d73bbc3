/*
 * Drives a set of transforms and colliders through HideState values. NoVisual parks the transforms
 * with HiddenObjects, while Normal and Clear bring them back. Physics bodies and colliders stay on
 * only in Normal. Saving runs in Normal and then restores the earlier state. During loading,
 * SetState only records the state until PostLoad applies it.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideCandidates : InteractableObject
{
    [SerializeField] protected List<Transform> Transforms;
    [SerializeField] protected List<Collider2D> m_Colliders;
    protected bool m_Loading;
    protected HideState m_State;
    protected HideState m_PrevState;



    public void SetState(HideState s)
    {
        if (m_Loading)
        {
            m_State = s;
            return;
        }

        if (m_State != s)
        {
            foreach (var t in Transforms)
            {
                switch (s)
                {
                    case HideState.Normal:
                    case HideState.Clear:
                        HiddenObjects.Instance.RemoveTransform(t);
                        break;
                    case HideState.NoVisual:
                        HiddenObjects.Instance.AddTransform(t);
                        break;
                }

                StaticRunChilds<PhysicsBody>(t, delegate (PhysicsBody b)
                {
                    b.EnableBy(s == HideState.Normal, GetHashCode().ToString());
                });
            }

            foreach (var t in m_Colliders)
                t.enabled = (s == HideState.Normal);

            m_State = s;
        }

    }

    public HideState GetHideState()
    {
        return m_State;
    }

    public override void PreSave()
    {
        m_PrevState = m_State;
        SetState(HideState.Normal);
    }

    public override void PostSave()
    {
        SetState(m_PrevState);
    }

    public override void PreLoad()
    {
        SetState(HideState.Normal);
        m_Loading = true;
    }

    public override void PostLoad()
    {
        m_Loading = false;
        HideState prev = m_State;
        // Resetting to Undefined makes the next call see a change, so the loaded state is applied
        // in full even when it equals the state held before.
        m_State = HideState.Undefined;
        SetState(prev);
    }
}
