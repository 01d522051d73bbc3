/*
 * Notifies the linked ClockClick around fairy snapping. It calls BeforeSnap before the base snap,
 * PostRelease after a release, and AfterSnap after the snap effects play.
 */
using UnityEngine;

public class FejaSH : SnapperHolder
{
    [SerializeField]
    protected ClockClick m_Clock;

    public override void Snap(Snapper snapper)
    {
        m_Clock.BeforeSnap();
        base.Snap(snapper);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_Clock.PostRelease();
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        m_Clock.AfterSnap();
    }
}
