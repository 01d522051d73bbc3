/*
 * A button that plays a plastic pick sound whenever a touch enters or leaves it. When activated
 * through Do, it starts the assigned Compositor with the composition root and camera point set in
 * the inspector.
 */
using UnityEngine;

public class DragonHouseComposeButton : PushUpInsideDoubleImageButton
{
    [SerializeField]
    protected CompositorCompositionRoot m_Composition;

    [SerializeField]
    protected Compositor m_Compositor;

    [SerializeField]
    protected Transform m_CameraPoint;

    //---------------------------------------
    protected override void TouchEnters(Vector3 mousePosition)
    {
        base.TouchEnters(mousePosition);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, true);
    }

    //---------------------------------------
    protected override void TouchExits(Vector3 mousePosition)
    {
        base.TouchExits(mousePosition);
        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform, true);
    }

    //---------------------------------------
    public override void Do()
    {
        m_Compositor.StartCompositor(m_Composition, m_CameraPoint);
    }
}
