/*
 * A snapped-in glass makes m_Handle start filling if needed.
 */
using UnityEngine;

public class MagicGlassContainerSH : SnapperHolder
{
	[SerializeField]
	protected MagicGlassHandle m_Handle;

	protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);
		m_Handle.StartFillIfNeeded();
	}
}
