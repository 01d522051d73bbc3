/*
 * Lets a dragged feather drift back to its place while swaying. After a drag, FederBehaviourModel
 * uses FadeGravityPlacementModel. That model tweens the transform home and rocks the child m_Model
 * sideways, with an amplitude that shrinks as the feather gets close.
 */
using UnityEngine;

public class FederBehaviourModel : StandardDynamicBehaviourModel {
    [SerializeField] protected Transform m_Model;
    public FederBehaviourModel() : base() {
        Add("PostDrag", typeof(FadeGravityPlacementModel));
    }

    public Transform GetModel(){
        return m_Model;
    }
}

public class FadeGravityPlacementModel : StandardGravityPlacementModel {
    protected float m_Effect;
    protected float m_Time;

    public override void Construct() {
        base.Construct();
        var dp = m_Parent.GetComponent<DynamicPosition>();
        // Tween time grows with distance; for example, 0.5 units gives 0.5 * 4 + 0.15 = 2.15 s.
        var time = Vector2.Distance(GetTransform().position, m_Position) * 4f + 0.15f;
        TweenAdaptive.Begin(GetTransform())
            .LocalRotation(m_Rotation,  0.35f)
            .Position(m_Position, time, dp)
            .FinishMethod(AllTweensFinished)
            .Go();
    }

    public override void FixedUpdate() {
        m_Locked = true;
        base.FixedUpdate();
    }

    public override void Update() {
        base.Update();
        var d = Vector2.Distance(m_Position, GetTransform().position);
        // Farther than 0.9 units away, the sway strength rises by 3 per second up to 1. Closer in,
        // it is capped at d / 0.9, so d = 0.45 allows at most 0.5, and the sway dies out on
        // arrival.
        if (d > 0.9f) {
            m_Effect += 3f * Time.deltaTime;
            m_Effect = Mathf.Clamp(m_Effect, 0f, 1f);
        } else {
            m_Effect = Mathf.Clamp(m_Effect, 0f, d / 0.9f);
        }
        m_Time += Time.deltaTime;
        // At full strength the model moves up to ±0.6 units on x and tilts up to ±15 degrees,
        // oscillating at 4 radians per second.
        var f = Mathf.Sin(4f * m_Time) * m_Effect;
        var v = new Vector3(f * 0.6f, 0f, 0f);
        ((FederBehaviourModel)(m_Parent)).GetModel().localPosition = v;
        ((FederBehaviourModel)(m_Parent)).GetModel().localEulerAngles = new Vector3(0f, 0f, 15f * f);
    }

    /// <summary>
    /// Clears the sway offsets so the feather rests exactly in place once the model ends.
    /// </summary>
    protected override void Finalization() {
        base.Finalization();
        ((FederBehaviourModel)(m_Parent)).GetModel().localPosition = Vector3.zero;
        ((FederBehaviourModel)(m_Parent)).GetModel().localEulerAngles = Vector3.zero;
    }
}
