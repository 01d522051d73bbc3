/*
 * Opening or closing the chest makes the holder choose again which stored instrument to show.
 */
using UnityEngine;

public class MusicBoxChestState : ChestState
{
	[SerializeField]
	protected MusicBoxSnapperHolder m_Holder;

	protected override void ToggleChestSilent(bool o, bool silent)
	{
		base.ToggleChestSilent(o, silent);
		m_Holder.ReShowInstrument();
	}
}
