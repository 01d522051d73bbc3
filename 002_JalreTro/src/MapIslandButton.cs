/*
 * Island tap target that holds the island's project index, the floor and x used when arriving by
 * ship, its camera centre, its ship anchor and its ship path group. A tap plays a sound. It then
 * zooms to the island through the map start component, unless a pass component is attached and no
 * voyage is active, in which case the pass's level button handles the tap.
 */
using UnityEngine;

public class MapIslandButton : MapClickCollider
{
	[SerializeField]
	public int m_ProjectIndex;

	[SerializeField]
	protected int m_ShipFloor;

	[SerializeField]
	protected float m_ShipX;

	[SerializeField]
	protected Transform m_CenterTransform;

	[SerializeField]
	protected Transform m_ShipTransform;

	[SerializeField]
	protected Transform m_ShipPaths;

	protected override void Do()
	{
		SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, loop: false, base.transform, as2D: false);
		MapIslandButtonPass component = GetComponent<MapIslandButtonPass>();
		if (component == null || MapStartComponent.Instance.IsShip())
		{
			MapStartComponent.Instance.OnIsland(m_ProjectIndex);
		}
		else
		{
			component.Do(m_ProjectIndex);
		}
	}

	public int GetShipFloor()
	{
		return m_ShipFloor;
	}

	public float GetShipX()
	{
		return m_ShipX;
	}

	public int GetProjectIndex()
	{
		return m_ProjectIndex;
	}

	public Transform GetCenterTransform()
	{
		return m_CenterTransform;
	}

	public Vector3 GetShipTransformPosition()
	{
		return m_ShipTransform.position;
	}

	public void SetShipPaths(bool ship)
	{
		if (m_ShipPaths != null)
		{
			// The map start component turns this on only for the ship's island, and only during a
			// voyage.
			m_ShipPaths.gameObject.SetActive(ship);
		}
	}

	public Transform GetPaths()
	{
		return m_ShipPaths;
	}
}
