/*
 * Keeps an open flag for each door and after every change folds both into one
 * ClosetDoubleDoorsState for SetState, which subclasses override; the state is sent even when
 * unchanged.
 */
using UnityEngine;

public class DoubleDoors : MonoBehaviour
{
    protected bool m_LeftO;
    protected bool m_RightO;

    public virtual void SetOpenedDoors(bool right, bool value)
    {
        if (right)
            m_RightO = value;
        else
            m_LeftO = value;

        if (m_RightO)
        {
            if (m_LeftO)
                SetState(ClosetDoubleDoorsState.Both);
            else 
                SetState(ClosetDoubleDoorsState.Right);
        }
        else
        {
            if (m_LeftO)
                SetState(ClosetDoubleDoorsState.Left);
            else 
                SetState(ClosetDoubleDoorsState.None);
        }
    }

    public virtual void SetState(ClosetDoubleDoorsState state)
    {
    }
}
