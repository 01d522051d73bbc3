/*
 * Coasting after a drag. Each frame adds the stored direction to the barrow factor, clamped to
 * 0..1, and sets the sound volume from the speed. Each fixed step decays the direction by 0.9. It
 * finalizes into "Idle" and pauses the sound when the factor stops at an end or the speed drops
 * below 1e-5. It stays registered with FrameManager under its hash for its lifetime.
 */
using UnityEngine;

public class WheelBarrowInertionPlacementModelBase : PlacementModelBase
{
    protected float m_Direction;

    public override void Construct()
    {
        base.Construct();
        SetProcessing(true);
        FrameManager.Instance.Register(GetHashCode().ToString());
    }

    public void SetDirection(float direction)
    {
        // Keeps 70% of the last drag step; a step of 0.02 becomes 0.014 per frame.
        m_Direction = direction * 0.7f;
    }

    public override void Update()
    {
        var wb = ((WheelBarrowBehaviourModel)m_Parent);
        var f = wb.GetCurAnimationPosition();
        var f2 = f;
        f += m_Direction;
        f = Mathf.Clamp(f, 0f, 1f);

        wb.SetAnimationPosition(f);

        // Example volumes: 0.014 × 100 clamps to 1, and 0.005 gives 0.5.
        var volumeF = Mathf.Clamp(Mathf.Abs(m_Direction)*100f, 0, 1);
        ((WheelBarrowBehaviourModel)m_Parent).AudioPause(false, volumeF);

        // The factor is unchanged once clamping holds it at 0 or 1.
        if (f == f2)
        {
            Finalization();
        }
    }

    public override void FixedUpdate()
    {
        // Example: 0.014 × 0.9ⁿ drops below 1e-5 after about 69 fixed steps.
        m_Direction *= 0.9f;

        if(Mathf.Abs(m_Direction)<1e-05f)
        {
            Finalization();
        }
        m_Parent.RunChilds<PhysicsBody>(b => b.Refresh());
    }

    public override void InstantFinalization()
    {
        Finalization();
    }

    protected void Finalization()
    {
        ((WheelBarrowBehaviourModel)m_Parent).AudioPause(true, 0);
        this.Run<BehaviourModelBase>(c => c.CreatePlacementModel("Idle"));
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
        FrameManager.Instance.Unregister(GetHashCode().ToString());
    }
}
