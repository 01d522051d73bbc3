/*
 * After the base lock, goes through every non-compositor snap holder in the placed object. If it
 * holds a snapped object, turns that object's physics back on under the "Composer" key and
 * force-releases it.
 */
using UnityEngine;

public class DragonHouseCompositorPostDragPlacementModel : CompositorPostDragPlacementModel
{
	protected override void Lock()
	{
		base.Lock();
		m_Parent.RunChildsObjectScope(delegate(SnapperHolder sh)
		{
			if (!(sh is CompositorSnapperHolder))
			{
				Snapper anySnappedSnapper = sh.GetAnySnappedSnapper();
				if (anySnappedSnapper != null)
				{
					anySnappedSnapper.RunChilds(delegate(PhysicsBody b)
					{
						b.EnableBy(true, "Composer");
					});
					sh.ReleaseForced();
				}
			}
		});
	}
}
