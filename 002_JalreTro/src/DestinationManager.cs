/*
 * Scene-wide singleton that holds inspector references to the world roots, floor objects,
 * character panel, dragging folder and ship. The constructor registers Instance, and OnDestroy
 * clears it.
 */
using UnityEngine;

public class DestinationManager : AdvancedMonoBehaviour
{
	public static DestinationManager Instance;

	[SerializeField]
	public Transform[] m_FloorDynamicObjects;

	[SerializeField]
	public Transform m_GameWorldRoot;

	[SerializeField]
	public Transform m_GameWorldTransform;

	[SerializeField]
	public Transform m_CharacterSelectPanel;

	[SerializeField]
	public Transform m_DraggingFolder;

	[SerializeField]
	public ShipMoving m_Ship;

	public DestinationManager()
	{
		this.InstanceStart(ref Instance);
	}

	private void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}
}
