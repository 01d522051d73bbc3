/*
 * Moves a rope's end between a ship hook and a platform hook. SetHookOnPlatform reparents the
 * target and either jumps it or tweens it over one second to the new parent's origin. The platform
 * knot shows only once the target rests on the platform.
 */
using UnityEngine;

public class ShipHook : AdvancedMonoBehaviour
{
    [SerializeField] protected VerletSystem m_System;
    [SerializeField] protected Transform m_Target;
    [SerializeField] protected Transform m_ShipHook;
    [SerializeField] protected Transform m_PlatformHook;
    [SerializeField] protected Transform m_PlatformKnot;

    protected float m_PrevMul;

    public void SetHookOnPlatform(bool p, bool silent)
    {
        m_Target.parent = p ? m_PlatformHook : m_ShipHook;

        if (silent)
        {
            m_Target.localPosition = Vector3.zero;
            m_PlatformKnot.gameObject.SetActive(p);
            return;
        }

        var tween = TweenAdaptive.Begin(m_Target).LocalPosition(Vector3.zero, 1.0f);

        if (p) tween.FinishMethod(OnTweenFinish);
        else m_PlatformKnot.gameObject.SetActive(false);

        tween.Go();
    }

    protected void OnTweenFinish()
    {
        m_PlatformKnot.gameObject.SetActive(true);
    }

    protected void FixedUpdate()
    {
        // Every physics step scales the verlet distance constraints by the target's distance from
        // the ship hook. A distance of 0 gives 0.25, 1 gives 0.625, and 2 or more gives 1.0. The
        // constraints are only rewritten when the value changes.
        float mul = 0.25f + 0.75f * Mathf.Clamp01(Vector2.Distance(m_Target.position, m_ShipHook.position) * 0.5f);

        if (mul != m_PrevMul)
        {
            StaticRunChilds<VerletDistanceConstrain>(m_System.transform, delegate (VerletDistanceConstrain c)
            {
                c.m_DistanceMul = mul;
            });

            m_PrevMul = mul;
        }
    }
}
