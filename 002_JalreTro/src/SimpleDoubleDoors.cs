/*
 * Hides the candidates' visuals only while both doors are shut and shows them normally otherwise.
 */
using UnityEngine;

public class SimpleDoubleDoors : DoubleDoors
{
    [SerializeField] protected HideCandidates m_Candidates;

    public override void SetState(ClosetDoubleDoorsState state)
    {
        if (state == ClosetDoubleDoorsState.None)
            m_Candidates.SetState(HideState.NoVisual);
        else
            m_Candidates.SetState(HideState.Normal);
    }
}
