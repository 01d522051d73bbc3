/*
 * Drives the wall dragon from a button. While the button is on, the dragon switches to automatic
 * motion as the button animation passes 0.95, and closing sends it back to its start pose.
 * Whenever the button is off, an empty mouth is refilled after colliders refresh and after load.
 */
using UnityEngine;

public class PandoraWallDragonButton : EnigmaButton
{
    [SerializeField] protected PandoraWallDragonController m_Controller;
    [SerializeField] protected WallDragonMouthObject m_MouthObject;

    protected float m_PrevF;

    protected override void Init()
    {
        base.Init();

        m_Animation.SetAnimationProcessMethod(ProcessAnimation);
    }

    protected void ProcessAnimation(float f)
    {
        // Fires once per forward crossing, because the previous value must have been at or below
        // 0.95.
        if (m_On && f > 0.95f && m_PrevF <= 0.95f)
        {
            m_Controller.SetAuto();
        }

        m_PrevF = f;
    }

    protected override void RefreshColliders(bool on)
    {
        base.RefreshColliders(on);

        if (m_MouthObject != null)
        {
            m_MouthObject.GetParentObject().RunChilds<PhysicsBody>(delegate (PhysicsBody b)
            {
                b.Refresh();
            });
        }

        if (on == false && m_MouthObject != null)
        {
            m_MouthObject.AddObjectIfNeeded();
        }
    }

    protected override void StartClose()
    {
        m_Controller.SetStart();
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        // Silent changes skip the animation and set the dragon's mode directly.
        if (silent)
        {
            if (on) m_Controller.SetAuto();
            else
            {
                m_Controller.SetStart();
            }
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();

        if (m_On == false && m_MouthObject != null)
        {
            m_MouthObject.AddObjectIfNeeded();
        }
    }
}
