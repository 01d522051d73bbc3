/*
 * Plays an animation while the object is held and returns it to its first frame on release, load
 * or reset.
 */
using UnityEngine;

public class PlayAnimationLoopOnDown : InteractableObject
{
    [SerializeField] protected Animation m_AnimationToPlay;
    [SerializeField] protected string m_AnimName;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_AnimationToPlay.Play();
    }
    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        StopAnimPlay();
    }

    /// <summary>
    /// Setting normalizedTime to 0 and sampling before Stop leaves the pose at the clip's start,
    /// not where playback halted; m_AnimName must name a clip on m_AnimationToPlay.
    /// </summary>
    private void StopAnimPlay()
    {
        m_AnimationToPlay[m_AnimName].normalizedTime = 0;
        m_AnimationToPlay.Sample();
        m_AnimationToPlay.Stop();
    }
    public override void PostLoad()
    {
        base.PostLoad();
        StopAnimPlay();
    }
    public override void ResetState()
    {
        base.ResetState();
        StopAnimPlay();
    }
}
