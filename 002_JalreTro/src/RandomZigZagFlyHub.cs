/*
 * Supplies the capsule its child zig-zag entities fly in and fades all of their sprites together.
 * Callers switch the hub off under keys, and the target alpha is 1 only when no keys remain. A
 * coroutine moves alpha toward that target at 2 per second, so a full fade takes 0.5 s. Entities
 * stop moving while alpha is at or below 0.01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomZigZagFlyHub : InteractableObject
{
    [SerializeField]
    protected PhysicsCapsule m_PhysicsBody;

    [SerializeField]
    protected bool m_InitialyAlpha1;

    protected float m_Alpha;
    /// <summary>
    /// A set, so disabling twice under one key needs only one enable with that key.
    /// </summary>
    protected HashSet<string> m_Disablers = new HashSet<string>();
    protected float m_Target;

    protected override void Init()
    {
        SetInitialAlpha();
    }

    public virtual PhysicsCapsule GetBody()
    {
        return m_PhysicsBody;
    }

    /// <summary>
    /// Restarts the fade whenever the object becomes active, because coroutines do not run while it
    /// is inactive.
    /// </summary>
    protected void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(Alpha_Method());
    }

    protected virtual void PassAlpha(float a)
    {
        foreach(var r in GetComponentsInChildren<RandomZigZagEntity>(true))
        {
            r.SetAlpha(a);
        }
    }

    public void Enable(bool e, string key)
    {
        if(e)
            m_Disablers.Remove(key);
        else
            m_Disablers.Add(key);

        m_Target = m_Disablers.Count == 0 ? 1f : 0f;

        StopAllCoroutines();

        // On an inactive object, the fade is left for OnEnable to start.
        if(gameObject.activeSelf)
            StartCoroutine(Alpha_Method());
    }

    protected IEnumerator Alpha_Method()
    {
        while(m_Alpha != m_Target)
        {
            m_Alpha = Mathf.MoveTowards(m_Alpha, m_Target, Time.deltaTime * 2f);

            PassAlpha(m_Alpha);

            yield return null;
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        m_Disablers.Clear();

        SetInitialAlpha();
        
        StopAllCoroutines();
    }

    protected void SetInitialAlpha()
    {
        m_Alpha = m_Target = m_InitialyAlpha1 ? 1f : 0f;
        PassAlpha(m_Alpha);
    }

    public virtual bool IsEnabled()
    {
        return m_Alpha > 0.01f;
    }

}
