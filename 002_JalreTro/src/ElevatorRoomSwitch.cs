/*
 * A lever that plays two two-state animations and sets the physics and visibility of hide
 * candidates, applying the final state once the second animation ends.
 */
using UnityEngine;

public class ElevatorRoomSwitch : Simple2StateObjectWithActionDown
{
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation1;
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation2;
    [SerializeField]
    protected HideCandidates m_Candidates;

    protected override void Init()
    {
        base.Init();

        // Only the second animation reports its end, so it decides when candidates become shown or
        // hidden.
        m_Animation2.SetAnimationEndMethod(AnimationFinished);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // Played on every press, after the base handling.
        SoundManager.Instance.CreateAudio(MountainSounds.Lever, 0.0f, false, transform);
    }

    // State Methods

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn( on, silent);

        m_Animation1.Play(on, silent);
        m_Animation2.Play(on, silent);

        if (silent)
        {
            // Silent changes have no animation to wait for, so the final state is set at once.
            m_Candidates.SetState(on ? HideState.Normal : HideState.NoVisual);
        }
        // Do not hide when animation is playing
        else
        {
            m_Candidates.SetState(HideState.NoPhysics);
        }
    }

    // Additional Functions
    
    protected void AnimationFinished(bool on)
    {
        m_Candidates.SetState(on ? HideState.Normal : HideState.NoVisual);
    }
}
