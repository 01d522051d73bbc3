/*
 * A net toggled by taps: opening starts a timer, and closing it more than 3 seconds later snaps a
 * new catch into the net if the net is empty.
 */
using UnityEngine;

public class FishingNet : Simple2StateAnimation
{
    [SerializeField]
    protected SnapperHolder m_SnapperHolder;
    [SerializeField]
    protected ObjectInstanceCreator m_Creator;

    private float m_TimeStartedFishing;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        // The state flips before the checks, so m_On already holds the new state.
        SetOn(!m_On);

        if(m_On)
        {
            m_TimeStartedFishing = Time.time;
        }
        else if(m_TimeStartedFishing + 3 < Time.time)
        {
            CatchLoot();
        }

        base.ActionDown(mousePosition, index);
    }

    public void CatchLoot()
    {
        if (m_SnapperHolder.GetAnySnappedSnapper() == null)
        {
            GameObject instance = m_Creator.CreateObject();
            m_SnapperHolder.FastSnap(instance.GetComponent<Snapper>());
        }
    }
}
