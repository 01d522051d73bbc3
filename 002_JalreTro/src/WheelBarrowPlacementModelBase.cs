/*
 * Dragging the barrow. Construct locks the model under a per-finger session and registers with
 * FrameManager. The pointer's x becomes a target factor, and each frame the current factor covers
 * 20% of the remaining gap, scaled by a speed ramp. On finalization, the last step becomes the
 * direction of a new "Inertion" model, so the barrow keeps rolling.
 */
using UnityEngine;

public class WheelBarrowPlacementModelBase : StandardStaticdraggingPlacementModel
{
    protected float m_F;
    protected float m_TargetF;
    protected float m_Speed;
    protected float m_LastDif;

    public override void Construct()
    {
        var prm = (DraggingPlaceModelParams)m_Parameters;
        // The finger index in the session name gives each finger's drag its own lock.
        m_Parent.LockBySession("Drag_Input_" + prm.FingerIndex);
        SetProcessing(true);
        FrameManager.Instance.Register(GetHashCode().ToString());
    }

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        base.InputActionDown(worldPos, index);
        // Starting from the current factor keeps the barrow from jumping on press.
        m_F = ((WheelBarrowBehaviourModel)m_Parent).GetCurAnimationPosition();
        m_TargetF = ((WheelBarrowBehaviourModel)m_Parent).GetFactorFromPosition(worldPos);
    }

    protected override void ProcessMovement(Vector3 mousePosition, bool instant)
    {
        m_TargetF = ((WheelBarrowBehaviourModel)m_Parent).GetFactorFromPosition(mousePosition);
    }

    public override void Update()
    {
        // The speed ramps from 0 to 1 in 1/8 s.
        m_Speed = Mathf.MoveTowards(m_Speed, 1, Time.deltaTime * 8);
        // Example at full speed: factor 0.2 and target 0.7 give a step of 0.1 to 0.3, then a step
        // of 0.08.
        m_LastDif = (m_TargetF - m_F) * 0.2f * m_Speed;
        m_F += m_LastDif;
        ((WheelBarrowBehaviourModel)m_Parent).SetAnimationPosition(m_F);
        // The volume never drops below 0.2, and the sound pauses once a step is under 0.0005.
        var volumeF = Mathf.Clamp(Mathf.Abs(m_LastDif) * 100f, 0.2f, 1);
        ((WheelBarrowBehaviourModel)m_Parent).AudioPause(Mathf.Abs(m_LastDif) < 0.0005f, volumeF);
    }

    protected override void Finalization()
    {
        base.Finalization();
        // The inertia model continues at 70% of this last per-frame step.
        this.Run<BehaviourModelBase>(c => ((WheelBarrowInertionPlacementModelBase)c.CreatePlacementModel("Inertion")).SetDirection(m_LastDif));
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
        FrameManager.Instance.Unregister(GetHashCode().ToString());
    }
}
