/*
 * Central decision of a standard character. A switched-on action (bow, instrument, flute, toy
 * shaker, juggling, fakir, stilts, two-handed item, chain) plays its own animation both idle and
 * dragged. Otherwise the character plays "Dancing" near music and "Idle" when idle, and
 * "Dragging" while dragged.
 */
using UnityEngine;

public class CentralBehaviourDecisionType : CentralBehaviourDecisionTypeBase
{
    public override string GetAnimationForIdle()
    {
        string a = m_Parent.GetActionAnimation();
        if (a != null)
        {
            return a;
        }
        return IsDancing() ? "Dancing" : "Idle";
    }

    public override string GetAnimationForDrag()
    {
        string a = m_Parent.GetActionAnimation();
        return a != null ? a : "Dragging";
    }
}
