/*
 * Opens and closes a toilet lid on tap, animating it, enabling the top collider while open and
 * playing door sounds.
 */
using UnityEngine;

public class Toilet : Simple2StatesObject
{
    [SerializeField]
    protected Animator m_Animator;
    [SerializeField]
    protected PhysicsBody m_ColliderTop;
    [SerializeField]
    protected SnapperHolderAnimation m_SnapperHolder;

    public bool IsOpen()
    {
        return m_On;
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // The lid toggles only while the holder has nothing snapped, so a seated object blocks it.
        if (m_SnapperHolder.GetAnySnappedSnapper() == null)
            SetOn(!m_On, false);
    }

    protected override void SetOn(bool open, bool silent)
    {
        base.SetOn(open, silent);

        if (silent)
        {
            // Silent changes fire a Fast trigger and run the Animator at speed 1000 to reach the
            // end pose at once.
            m_Animator.SetTrigger(open ? "FastOpen" : "FastClose");
        }

        m_Animator.SetBool("Open", open);

        // Used to fix speed after triggering "Fast" variant
        m_Animator.speed = silent ? 1000.0f : 1.0f;

        m_ColliderTop.EnableBy(m_On, GetHashCode().ToString());

        if (!silent)
        {
            SoundManager.Instance.CreateAudio(m_On ? CastleSounds.DoorsOpen : CastleSounds.DoorsClose, 0.0f, false, this.transform);
        }
    }
}
