/*
 * Shows a folded, pressed or waving flag child according to the mount state; any other state hides
 * all three.
 */
using UnityEngine;

public class Flag : ArmsUpMount
{
    private GameObject m_FoldedFlag;
    private GameObject m_WavingFlag;
    private GameObject m_PressedFlag;

    protected override void Init()
    {
        // Children are found before base.Init so they are ready if that call sets a mount state.
        m_FoldedFlag = transform.Find("Folded").gameObject;
        m_WavingFlag = transform.Find("Waving").gameObject;
        m_PressedFlag = transform.Find("Pressed").gameObject;

        base.Init();
    }

    protected override void SetMountState(MountStates value)
    {
        m_FoldedFlag.SetActive(value == MountStates.Off);
        m_PressedFlag.SetActive(value == MountStates.OffButDrag);
        m_WavingFlag.SetActive(value == MountStates.On);
    }

    public void SetMountStateOnSnap(MountStates value)
    {
        SetMountState(value);
    }
}
