/*
 * Ties the hub's activity to this component: enabling turns the hub on once the current frame
 * ends, and disabling turns it off at once.
 */
using System.Collections;
using UnityEngine;

public class PandoraPineBugs : AdvancedMonoBehaviour
{
    [SerializeField]
    protected RandomZigZagReturnHub m_Hub;

    protected bool m_Started;
    protected bool m_A;

    public override void Start()
    {
        base.Start();

        m_Started = true;
    }

    protected void OnEnable()
    {
        StartCoroutine(Method(true));
    }

    protected void OnDisable()
    {
        m_Hub.Active(false);
    }

    protected IEnumerator Method(bool e)
    {
        yield return new WaitForEndOfFrame();

        m_Hub.Active(e);
    }
}
