/*
 * Idle state of a ridden drill. Construct straightens the rotation over 0.15 s, sets the rider's
 * animation and turns on particle emission. Once that tween finishes, the model transform bobs up
 * and down and particles burst every fourth fixed frame. Destruct tweens the model back to its
 * origin and stops emission.
 */
using UnityEngine;

public class DrillToolWorkingIdlePlacementModel : StandardIdlePlacementModel
{
    /// <summary>
    /// Set only when the rotation tween finishes, so nothing bobs or bursts during the
    /// straightening.
    /// </summary>
    protected bool m_Jump;
    /// <summary>
    /// Phase of the bob, in radians.
    /// </summary>
    protected float m_Time;
    /// <summary>
    /// Bob amplitude ramp from 0 to 1.
    /// </summary>
    protected float m_Interval;

    public override void Construct()
    {
        base.Construct();

        TweenAdaptive.Begin(GetTransform()).LocalRotation(Vector3.zero, 0.15f).FinishMethod(RotationTweenFinished).Go();

        var drillParent = (DrillBehaviourModel)m_Parent;
        if (drillParent.GetCharacter() != null)
        {
            var prm = (DataSnapperHolderAnimation)drillParent.GetSnapperHolder().Parameters();
            drillParent.GetCharacter().Run<CharacterAnimator>(a => a.SetMainAnimation(prm.m_StateName[0]));
        }

        drillParent.GetParticles().EnableEmission(true);
        SetProcessing(true);
    }

    protected void RotationTweenFinished()
    {
        m_Jump = true;
    }

    public override void FixedUpdate()
    {
        // Only fixed frames divisible by 4 burst, which is one step in four.
        if (m_Jump && AdvancedTime.Instance.GetFixedFrame()%4==0)
        {
            ((DrillBehaviourModel)m_Parent).GetParticles().Play();
        }
    }

    public override void Update()
    {
        if(m_Jump)
        {
            var drillParent = (DrillBehaviourModel)m_Parent;

            // The ramp rises 3 per second and reaches full height in about 0.33 s, which eases the
            // bob in.
            m_Interval = Mathf.MoveTowards(m_Interval, 1, Time.deltaTime*3);
            // At 30 rad/s one bob lasts 2π/30, about 0.21 s. The sine is mapped to 0..1, so at
            // full ramp the height runs from 0 to 0.3.
            m_Time += Time.deltaTime * 30;
            var sin = Mathf.Sin(m_Time) * 0.5f + 0.5f;
            var pos = new Vector3(0, sin * 0.3f*m_Interval, 0);
            drillParent.GetModelTransform().localPosition = pos;
        }
    }

    public override void Destruct()
    {
        SetProcessing(false);
        base.Destruct();
        var drillParent = (DrillBehaviourModel)m_Parent;
        // Update no longer drives the model, so it is tweened back to rest over 0.3 s.
        TweenAdaptive.Begin(drillParent.GetModelTransform()).LocalPosition(Vector3.zero, 0.3f).Go();
        drillParent.GetParticles().EnableEmission(false);
    }

    public override void LateUpdate()
    {
        var drillParent = (DrillBehaviourModel)m_Parent;
        if (drillParent.GetCharacter() != null)
        {
            // Runs after Update every frame and forces the rider's local z back to 0.
            drillParent.GetCharacter().transform.localPosition = GameObjectHelper.SetZ(drillParent.GetCharacter().transform.localPosition, 0.0f); ;
        }
    }
}
