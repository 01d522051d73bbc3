/*
 * Key holder whose SnapSilent path shows the holding fairy and hides the free one, while Release
 * does the opposite.
 */
using UnityEngine;

public class FejaKeySH : SnapperHolder
{
    [SerializeField] protected GameObject m_FairyHolding;
    [SerializeField] protected GameObject m_FairyFree;

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        ToggleFairyState(true);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        ToggleFairyState(false);
    }

    private void ToggleFairyState(bool hold)
    {
        m_FairyFree.SetActive(!hold);
        m_FairyHolding.SetActive(hold);
    }
}
