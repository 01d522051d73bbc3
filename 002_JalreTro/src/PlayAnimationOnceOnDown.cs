/*
 * Restarts an animation from the beginning on every press; Run stops it first, so a click during
 * playback starts it over.
 */
using UnityEngine;

public class PlayAnimationOnceOnDown : InteractableObject
{
    [SerializeField] protected Animation m_AnimationToPlay;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        Run();
    }

    public void Run()
    {
        m_AnimationToPlay.Stop();
        m_AnimationToPlay.Play();
    }
}
