/*
 * A snapper holder that refuses every snapper, since CanSnap always returns false.
 */
using UnityEngine;

public class HiddenCharacterSnapperHolder : SnapperHolderAnimation
{
	public override bool CanSnap(Snapper snapper)
	{
		return false;
	}
}
