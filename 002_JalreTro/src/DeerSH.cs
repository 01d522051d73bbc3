/*
 * Adds to the base object test that the linked click animation must be on.
 */
using UnityEngine;

public class DeerSH : SnapperHolder
{
    [SerializeField]
    protected ClickAnd2StateAnimation m_AnimationState;

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return base.CanSnapOnlyObjectTest(snapper) && m_AnimationState.IsOn();
    }
}
