/*
 * A seat hidden in a bush. m_Stand says whether the sitter stands up out of the bush or crouches
 * in it; with two state names the second is the standing pose and the first the hidden one.
 * SetStand switches the pose of whoever sits there, and when not silent the sitter shows the
 * seat's expression on standing up.
 */
using UnityEngine;

public class HiddenBushSnapperHolderAnimation : SnapperHolderAnimation
{
    protected bool m_Stand;

    public virtual void SetStand(bool stand, bool silent)
    {
        m_Stand = stand;

        foreach (Snapper s in GetSnappedSnappers())
        {
            if (s != null)
            {
                s.GetParentObject().Run<CharacterAnimator>(a => a.SetMainAnimation(GetStateName()));
            }
        }

        if (stand && !silent)
        {
            PlayEmotion();
        }
    }

    public override string GetStateName()
    {
        string[] names = Parameters().m_StateName;
        if (names != null && names.Length > 1)
        {
            return names[m_Stand ? 1 : 0];
        }
        return base.GetStateName();
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Stand = false;
    }
}
