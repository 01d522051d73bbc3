/*
 * Slides the dock between the m_Hidden and m_Visible local positions, starting hidden before the
 * first Refresh. Hiding turns raycasts off at once. Showing turns them on only in the tween's
 * finish callback. The time passed to the tween is 0.05 × m_Time, so m_Time 10 gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;


public class GuiImageBasedTweenDock : GuiImageBasedDock
{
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
            base.SetVisible(visible);

        TweenAdaptive.Begin(m_Transform).DelayFrames(2).LocalPosition(visible ? m_Visible : m_Hidden, 
            0.05f * m_Time).SmoothOut(0.03f).SmoothIn(6).FinishMethod(() => { base.SetVisible(visible); }).Go();
    }
}
