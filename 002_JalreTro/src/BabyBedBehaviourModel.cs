/*
 * Baby bed behaviour: dragging stops rocking and straightens the bed, and landing starts the
 * rocking animation again.
 */
using UnityEngine;


	
public class BabyBedBehaviourModel : StandardDynamicBehaviourModel
{
    [SerializeField]
    protected Animation m_Animation;

    public BabyBedBehaviourModel() : base()
    {
        Add("InputDown", typeof(BabyBedDraggingPlacementModel));
        Add("PostDrag", typeof(BabyBedRockingPlacementModel));
    }

    /// <summary>
    /// Stops the animation first so it cannot fight the 0.2 s tween back to zero rotation.
    /// </summary>
    public void Drag()
    {
        m_Animation.Stop();
        TweenAdaptive.Begin(m_Animation.transform).LocalRotation(Vector3.zero, 0.2f).Go();
    }

    public void Rock()
    {
        // Cancels any pending straighten tween before restarting the rock from its beginning.
        TweenAdaptive.Begin(m_Animation.transform).Stop();
        m_Animation.Stop();
        m_Animation.Play();
    }
}
