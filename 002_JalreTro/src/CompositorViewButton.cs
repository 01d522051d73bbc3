/*
 * Pressing it plays a click and switches the compositor to this button's view.
 */
using UnityEngine;

public class CompositorViewButton : UniversalSelectorViewButton
{
    public override void Do()
    {
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, loop: false, base.transform);
        ((Compositor)m_Base).SetActiveType(GetViewType());
    }
}
