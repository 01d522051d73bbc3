/*
 * A balance scale that holds two diamonds and tilts toward the heavier side. Snap, Release and
 * PostLoad call CalculateScalesPosition. It picks Up, Mid or Down from a pressed side, from which
 * pans are occupied, or from compared weights. PlayAnimation then moves from m_CurrentPosition to
 * the chosen position by playing a named clip forwards or backwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scales : DiamondSnapperHolder
{
    [SerializeField] protected Animation m_Animation;
    [SerializeField] protected float m_AcceptableWidth;
    [SerializeField] protected InteractableObject m_LeftSide;
    [SerializeField] protected InteractableObject m_RightSide;

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        // Characters can't be placed on the scale; other objects fit only if their ground width is
        // at most m_AcceptableWidth.
        if (snapper.GetParentObject().GetComponent<CharacterBase>() != null)
            return false;

        return snapper.GetParentObject().GetComponent<ObjectBottom>().GetWidth(ObjectBottomType.Ground) <= m_AcceptableWidth;
    }

    public override void Snap(Snapper snapper)
    {
        base.Snap(snapper);

        CalculateScalesPosition();
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        CalculateScalesPosition();
    }

    private Position m_CurrentPosition = Position.Mid;
    public enum Position
    {
        Up  = 0,
        Mid = 1,
        Down = 2,
    }
    private void PlayAnimation(Position pos, bool fast = false)
    {
        float speed = 1;
        float normalTimeStart = 0;
        // Clips are named by their from and to positions, for example ScalesMidDown. If only
        // ScalesDownMid exists, it plays backwards from its end, and if neither exists nothing
        // changes.
        AnimationClip clip = m_Animation.GetClip("Scales" + m_CurrentPosition + pos);
        if (clip == null)
        {
            clip = m_Animation.GetClip("Scales" + pos + m_CurrentPosition);
            speed = -1;
            normalTimeStart = 1;
        }

        if (clip == null)
        {
            return;
        }

        m_Animation.clip = clip;
        m_Animation[clip.name].speed = speed;
        m_Animation[clip.name].normalizedTime = normalTimeStart;
        m_CurrentPosition = pos;

        // fast freezes the clip at its end pose with zero speed, setting the pose on load without
        // sound.
        if(fast)
        {
            m_Animation[clip.name].speed = 0;
            m_Animation[clip.name].normalizedTime = 1 - normalTimeStart;
        }

        m_Animation.Play(clip.name);

        if (!fast)
        {
            SoundManager.Instance.CreateAudio(UnityEngine.Random.Range(0, 100) % 2 == 0 ? MountainSounds.Floor1.Scales1 : MountainSounds.Floor1.Scales2, 0, false, transform);
        }
    }

    public void CalculateScalesPosition(bool fast = false)
    {
        List<Snapper> snappers = GetSnappedSnappers();
        // Entries 0 and 1 are read as the left and right pans and are null when a pan is empty.
        Snapper left = snappers[0];
        Snapper right = snappers[1];

        // A pressed side overrides the pan contents: pressing the left sends the scale Down and
        // pressing the right sends it Up.
        if (m_LeftSide.IsPressed())
        {
            PlayAnimation(Position.Down, fast);
            return;
        }
        else if (m_RightSide.IsPressed())
        {
            PlayAnimation(Position.Up, fast);
            return;
        }

        if (left != null && right == null)
        {
            PlayAnimation(Position.Down, fast);
        }
        else if (left == null && right != null)
        {
            PlayAnimation(Position.Up, fast);
        }
        else if (left == null && right == null)
        {
            PlayAnimation(Position.Mid, fast);
        }
        else if (left != null && right != null)
        {
            // Each weight is the absolute remainder, modulo 10, of the truncated id's hash, giving
            // 0 to 9, plus the diamond size as an int. For example, 4+2 against 3+1 gives Down,
            // and equal totals give Mid.
            int L = Mathf.Abs(left.GetParentObject().GetId().TruncateId().GetHashCode() % 10);
            int R = Mathf.Abs(right.GetParentObject().GetId().TruncateId().GetHashCode() % 10);

            left.GetParentObject().Run<Diamond>((d) => { L += (int)d.GetSize(); });
            right.GetParentObject().Run<Diamond>((d) => { R += (int)d.GetSize(); });

            Position p = Position.Mid;
            if (L > R)
            {
                p = Position.Down;
            }
            else if (L < R)
            {
                p = Position.Up;
            }
            PlayAnimation(p, fast);
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();
        CalculateScalesPosition(true);
    }
}
