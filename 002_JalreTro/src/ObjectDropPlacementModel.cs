/*
 * Moves a dropped item along an arc, from where it is now up over an apex and down to the gravity
 * fall point below a requested position. Construct computes the apex and the two durations, and
 * Update follows them each frame, holding a gravity lock refreshed in FixedUpdate. When the fall
 * ends, scale and rotation are tweened to idle, the lock is released and "IdleGround" takes over;
 * InstantFinalization skips straight to that end.
 */
using UnityEngine;


public class ObjectDropPlacementModelParams : PlacementModelBaseParams
{
    /// <summary>
    /// Horizontal point to drop near; the landing spot is the gravity fall position found from
    /// here.
    /// </summary>
    public Vector3 m_Position;
    /// <summary>
    /// Height of the apex above the starting point.
    /// </summary>
    public float m_Height;
}
public class ObjectDropPlacementModel : StandardDynamicPlacementModel
{
    protected Vector3 m_PrevPosition;
    protected Vector3 m_Position;
    protected Vector3 m_Center;
    protected float m_Time;
    protected float m_MaxTime;
    protected float m_CenterTime;
    protected bool m_FallFinished;

    public override void Construct()
    {
        m_PrevPosition = GetTransform().position;
        var params1 = (ObjectDropPlacementModelParams)m_Parameters;
        // Moves the transform temporarily so the fall query starts at the requested point, then
        // puts it back.
        GetTransform().position = params1.m_Position;
        var dynamicObject = GetTransform().GetComponent<DynamicObject>();
        var fallPosition = GravityManager.Instance.GetGravityFallPosition(this, dynamicObject.GetMask());
        GetTransform().position = m_PrevPosition;
        m_Position = fallPosition.Position;
        // Example: from (0,0), with height 2 and landing at (4,-2), total = 4 and ratio = 0.5. The
        // apex becomes (2,-1), then its y is set to 2, giving (2,2).
        var height = params1.m_Height + Mathf.Abs(m_PrevPosition.y - m_Position.y);
        var ratio = params1.m_Height / height;
        m_Center = ratio * m_Position + (1 - ratio) * m_PrevPosition;
        m_Center.y = m_PrevPosition.y + params1.m_Height;
        // Both legs move at 6 units per second. In the example, the rise of 2.83 takes 0.47 s and
        // the fall of 4.47 takes 0.75 s.
        var riseTime = Vector2.Distance(m_PrevPosition, m_Center) / 6.0f;
        var fallTime = Vector2.Distance(m_Position, m_Center) / 6.0f;
        m_CenterTime = riseTime;
        m_MaxTime = riseTime + fallTime;

        // Parents the item to whatever the fall query found under the landing point.
        GetTransform().parent = fallPosition.Parent;

        TweenAdaptive.Begin(GetTransform()).Stop().LocalScale(Vector3.one, 0.15f, true).Go();
        GetTransform().position = GetTransform().position.SetZ(m_Position.z);
        m_Parent.GetComponent<DynamicPosition>().RegisterToOrdering(false);
        SetProcessing(true);
    }

    public override void FixedUpdate()
    {
        // Each instance uses its own lock key from its hash code, and Finalization releases that
        // same key.
        m_Parent.LockBySession("Gravity_" + GetHashCode());
    }

    public override void Update()
    {
        // Clamping makes the last frame land exactly on m_Position.
        m_Time = Mathf.Clamp(m_Time + Time.deltaTime, 0f, m_MaxTime);
        Vector3 pos;

        if(m_Time < m_CenterTime)
        {
            var progress = m_Time / m_CenterTime;
            pos = (1 - progress) * m_PrevPosition + progress * m_Center;

            // Rise: x moves linearly, while the y eases out with sine, slowing near the apex.
            var sine = Mathf.Sin(Mathf.Deg2Rad * progress * 90f);
            pos.y = (1f - sine) * m_PrevPosition.y + sine * m_Center.y;
        }
        else
        {
            // Fall: progress runs from 1 down to 0, so the y leaves the apex slowly and speeds up
            // towards the landing.
            var progress = 1 - (m_Time - m_CenterTime) / (m_MaxTime - m_CenterTime);
            pos = (1 - progress) * m_Position + progress * m_Center;

            var sine = Mathf.Sin(Mathf.Deg2Rad * progress * 90f);
            pos.y = (1f - sine) * m_Position.y + sine * m_Center.y;
        }

        m_Parent.GetComponent<DynamicPosition>().SetGamePosition(pos);

        if (m_Time >= m_MaxTime && !m_FallFinished)
        {
            m_FallFinished = true;
            FallFinished();
        }
    }

    protected void FallFinished()
    {
        Run<DynamicObject>(c => c.ObjectDrop());
        // Tweens over 0.15 s back to unit scale and idle rotation before finalizing.
        TweenAdaptive.Begin(GetTransform()).Stop()
            .LocalScale(Vector3.one, 0.15f, true)
            .LocalRotation(GetTransform().GetComponent<DynamicObject>().GetIdleRotation(), 0.15f)
            .FinishMethod(AllTweensFinished)
            .Go();
    }

    protected override void AllTweensFinished()
    {
        Finalization();
    }		

    protected void Finalization()
    {
        m_Parent.UnLockBySession("Gravity_" + GetHashCode());
        this.RunChilds<PhysicsBody>(c => c.Refresh());
        // Hands the item on to the "IdleGround" model.
        m_Parent.CreatePlacementModel("IdleGround");
    }

    public override void InstantFinalization()
    {
        TweenAdaptive.Begin(GetTransform()).Stop();
        var dynamicObject = GetTransform().GetComponent<DynamicObject>();
        // Snaps to the landing pose, finalizes, then instantly finishes the new current model as
        // well.
        m_Parent.GetComponent<DynamicPosition>().SetGamePosition(m_Position);
        GetTransform().localEulerAngles = dynamicObject.GetIdleRotation();
        GetTransform().localScale = Vector3.one;
        Finalization();

        var curModel = m_Parent.GetCurModel();
        if(curModel != null) curModel.InstantFinalization();
    }

    public override void Destruct()
    {
        base.Destruct();
        // Undoes the ordering registration and processing started in Construct.
        m_Parent.GetComponent<DynamicPosition>().UnregisterFromOrdering();
        SetProcessing(false);
    }
}
