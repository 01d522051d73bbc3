/*
 * Base for the dragon's animation-driven actions. StartAnimation plays a clip from a start offset,
 * counts down the rest of its length and hands the neck over to the animation. When the countdown
 * runs out, AnimationFinished unlocks the dragon and asks its logic for a new action. Lock keys
 * the lock to this instance's hash code, so only the matching call releases it, and it also
 * switches the child physics bodies.
 */
using UnityEngine;

public class SnakeDragonAnimationPlacementModelBase : PlacementModelBase
{
    protected float m_Time;

    protected void StartAnimation(string n, float time)
    {
        var beh = ((SnakeDragonDynamicBehaviour)m_Parent);
        beh.GetAnimation().Play(n, time);
        // The second argument is subtracted from the clip length. A 3-second clip started with 0.5
        // finishes after 2.5 seconds.
        m_Time = beh.GetAnimation().GetLength(n) - time;
        SetProcessing(true);
        m_Parent.Run<SnakeDragonNeckCenter>(c => c.SetAnimationAsTarget(true));
    }

    public override void Update()
    {
        m_Time -= Time.deltaTime;
        // Setting m_Time back to MaxValue makes the finish run only once, even if an override
        // leaves m_Time untouched.
        if (m_Time < 0)
        {
            AnimationFinished();
            m_Time = float.MaxValue;
        }
    }

    protected virtual void AnimationFinished()
    {
        Lock(false);
        m_Time = float.MaxValue;

        m_Parent.Run<SnakeDragonLogic>(l => l.StartNewAction());
    }

    public virtual void AnimationKeyFrame(string key)
    {

    }

    protected void Lock(bool e)
    {
        var h = GetHashCode().ToString();
        if (e)
            m_Parent.LockBySession(h);
        else
            m_Parent.UnLockBySession(h);

        this.RunChilds<PhysicsBody>(b => b.EnableBy(!e, h));
    }

    public override void Destruct()
    {
        base.Destruct();
        Lock(false);
        SetProcessing(false);
    }
}
