/*
 * Makes a seated character raise its hands for a while. HandsOn sets a random delay of 0 to 0.5 s
 * and a duration of 3 to 5 s. FixedUpdate counts down the delay, switches the sitter to
 * ChairHands, then counts down the duration and restores the holder's state animation.
 */
using UnityEngine;

public class SpectatorsChairSH : SnapperHolderAnimation
{
    protected float m_Time;
    protected float m_Delay;

    protected void FixedUpdate()
    {
        if (m_Delay > 0.0f)
        {
            m_Delay -= Time.fixedDeltaTime;

            // The early return means the duration only counts once the delay has run out.
            if (m_Delay <= 0.0f)
                HandsAnimation();

            return;
        }

        if (m_Time > 0.0f)
        {
            m_Time -= Time.fixedDeltaTime;

            if (m_Time <= 0.0f)
                ReturnAnimation();
        }
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);

        // float.MinValue leaves both timers non-positive, which cancels any pending change when
        // the sitter leaves.
        m_Delay = m_Time = float.MinValue;
    }

    public void HandsOn()
    {
        HandsOn(Random.Range(0.0f, 0.5f), Random.Range(3.0f, 5.0f));
    }

    protected void HandsOn(float delay, float time)
    {
        m_Time = time;
        m_Delay = delay;
    }

    protected void HandsAnimation()
    {
        Snapper snapper = GetAnySnappedSnapper();
        if (snapper != null)
        {
            snapper.GetParentObject().RunChilds<CharacterAnimator>(delegate (CharacterAnimator an)
            {
                an.SetMainAnimation("ChairHands");
            });
        }
    }

    protected void ReturnAnimation()
    {
        Snapper snapper = GetAnySnappedSnapper();
        if (snapper != null)
        {
            snapper.GetParentObject().RunChilds<CharacterAnimator>(delegate (CharacterAnimator an)
            {
                an.SetMainAnimation(GetStateName());
            });
        }
    }
}
