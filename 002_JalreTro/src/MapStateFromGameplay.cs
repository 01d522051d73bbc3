/*
 * Map state entered from play. Start disables the intro, and Update waits for MapStartComponent to
 * exist before enabling the MapLoader once with the world just left.
 */
using UnityEngine;

public class MapStateFromGameplay : MapStateBase
{
	protected string	m_World;
	protected bool 		m_IslandInit;



	
	public MapStateFromGameplay(string world)
	{
		m_World = world;
	}
	
	
	
	public override void Start()
	{
		Intro.Instance.Disable(true);
		
		base.Start();
	}
	
	
	public override void Update()
	{
		if(!m_IslandInit && MapStartComponent.Instance != null)
		{
			MapLoaderInit();
			m_IslandInit = true;
		}
	}

	virtual protected void MapLoaderInit()
	{
		MapLoader.Instance.Enable(m_World, false);
	}





}
