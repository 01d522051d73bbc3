/*
 * Slides a dock between its hidden and visible local positions and switches its PhysicsBody set to
 * match. Hiding disables the bodies before the slide starts. Showing adds a 0.6 delay, enables the
 * bodies only when the tween finishes, and then calls OnFinish so subclasses can react.
 */
using UnityEngine;

public class GuiPhysicsBasedTweenDock : GuiFilterElementBase
{
    [SerializeField] protected PhysicsBody[] m_Body;

    [SerializeField] protected Transform m_Transform;
    [SerializeField] protected Vector3 m_Hidden;
    [SerializeField] protected Vector3 m_Visible;
    [SerializeField] protected float m_Time;


    public override void Start()
    {
        m_Transform.localPosition = m_Hidden;

        base.Start();
    }

    protected override void SetVisible(bool visible)
    {

        if (!visible)
        {
            foreach (var b in m_Body)
                b.EnableBy(visible, GetHashCode().ToString());
        }

        TweenAdaptive.Begin(m_Transform).DelayFrames(2).Delay(visible ? 0.6f : 0).DontUseAdaptivity().LocalPosition((visible ? m_Visible : m_Hidden), 0.05f * m_Time).SmoothOut(0.03f).
            SmoothIn(6).FinishMethod(() =>
            {
                foreach (var b in m_Body)
                    b.EnableBy(visible, GetHashCode().ToString());
                OnFinish(visible);
            }).Go();

    }

    protected virtual void OnFinish(bool e)
    {

    }
}
