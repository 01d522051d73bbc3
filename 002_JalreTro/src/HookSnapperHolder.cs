/*
 * Accepts only objects whose scope holds a transform named m_SnapTransformName.
 */
using UnityEngine;

public class HookSnapperHolder : SnapperHolder
{
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        return (snapper.GetParentObject().FindInObjectScope(m_SnapTransformName) != null);
    }
}
