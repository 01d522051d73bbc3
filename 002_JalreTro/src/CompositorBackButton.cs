/*
 * Pressing it plays a click and ends the building session.
 */
using UnityEngine;

public class CompositorBackButton : PushUpInsideInteractable
{
    [SerializeField]
    protected Compositor m_Compositor;

    public override void Do()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, false, base.transform);
        m_Compositor.StopCompositor();
    }
}
