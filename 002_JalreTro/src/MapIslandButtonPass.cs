/*
 * Forwards an island tap to one linked level button, as if that button had been tapped.
 */
using UnityEngine;

public class MapIslandButtonPass : AdvancedMonoBehaviour
{
	[SerializeField]
	protected MapLevelButton m_LevelButton;

	public void Do(int index)
	{
		m_LevelButton.DoOnPass();
	}
}
