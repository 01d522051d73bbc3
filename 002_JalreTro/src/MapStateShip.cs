/*
 * Same as MapStateFromGameplay but enables the MapLoader with true.
 */
using UnityEngine;

public class MapStateShip : MapStateFromGameplay
{

	public MapStateShip(string world) : base(world)
	{
		
	}

	override protected void MapLoaderInit()
	{
		MapLoader.Instance.Enable(m_World, true);
	}

}
