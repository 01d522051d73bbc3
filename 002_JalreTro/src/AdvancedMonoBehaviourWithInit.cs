/*
 * Runs the overridable Init once, on the first Start call, and ignores any later Start calls.
 */
using UnityEngine;

public class AdvancedMonoBehaviourWithInit : AdvancedMonoBehaviour
{
    bool m_Initialized = false;

    public override void Start()
    {
        if (!m_Initialized)
        {
            Init();

            m_Initialized = true;
        }
    }

    protected virtual void Init()
    {
    }
}
