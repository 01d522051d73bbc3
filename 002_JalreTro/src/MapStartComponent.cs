/*
 * Central controller for the map screen, registered as a single instance. It switches the camera
 * controller between movers to zoom into islands, follow the ship or return to free dragging.
 * Island and level buttons call back into it, and it finds islands by scanning the scene's buttons
 * for a project index. Finished camera moves hand control back to the drag mover. It also tracks
 * the ship's island and whether a voyage is active, shows that island's paths, and refreshes level
 * locks when it is shown or when an auth event fires.
 */
using System.Collections.Generic;
using ValraDex;
using UnityEngine;

public class MapStartComponent : AdvancedMonoBehaviour
{
	public static MapStartComponent Instance;

	[SerializeField]
	protected Transform m_NormalPositionTransform;

	[SerializeField]
	protected Transform m_IntroPositionTransform;

	protected int m_LastZoomInIndex;

	/// <summary>
	/// True while a voyage is active; island taps use it to choose between following the ship and
	/// zooming directly.
	/// </summary>
	protected bool m_Ship;

	protected int m_ShipIndex;

	protected float m_NormalZoom = 65f;

	protected void Awake()
	{
		this.InstanceStart(ref Instance);
		// Collects each island index whose own path group contains a track with that same target
		// index; one of them is picked at random to place the ship, with no voyage active.
		List<int> indexes = new List<int>();
		for (int i = 0; i < App.Instance.AllWorldNames.Count; i++)
		{
			MapIslandButton button = GetButton(i);
			if (button != null)
			{
				Transform paths = button.GetPaths();
				if (paths != null)
				{
					StaticRunChilds(paths, delegate(MapTrack m)
					{
						if (m.GetProjectIndex() == i)
						{
							indexes.Add(i);
						}
					});
				}
			}
		}
		SetShip(indexes[Random.Range(0, 1000000) % indexes.Count], shiping: false);
		// Starts hidden; a later SetActive(true) shows the map and refreshes locks.
		SetActive(a: false);
		// The handler is removed again in OnDestroy, so a destroyed instance is not called.
		AlvitroHelper.AuthEvent += AlvitroAuth;
	}

	public void AlvitroAuth(bool flag)
	{
		RefreshLocks();
	}

	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
		AlvitroHelper.AuthEvent -= AlvitroAuth;
	}

	public void SetActive(bool a)
	{
		// Acts only on a real change, so repeated calls neither reset the ship nor refresh locks
		// again.
		if (base.gameObject.activeSelf != a)
		{
			// Hiding during a voyage keeps the ship's island but ends the voyage, which puts the
			// ship back at its track start.
			if (!a && m_Ship)
			{
				SetShip(m_ShipIndex, shiping: false);
			}
			base.gameObject.SetActive(a);
			if (a)
			{
				RefreshLocks();
			}
		}
	}

	public void AutoDestroy()
	{
		Object.DestroyImmediate(base.gameObject);
	}

	public void MoveInFromIsland(int index, bool ship)
	{
		// Aims at the island centre, or at its ship anchor when arriving by ship, returns to
		// dragging when the move finishes, and sets the ship state for that island.
		MapCameraGameMapMover mapCameraGameMapMover = MapCameraControll.Instance.ChangeMover<MapCameraGameMapMover>();
		Vector3 position = GetIslandPosition(index);
		if (ship)
		{
			position = GetIslandShipPosition(index);
		}
		mapCameraGameMapMover.StartMoving(position, 38f, m_NormalZoom, 57f, delegate
		{
			MapCameraControll.Instance.ChangeMover<MapCameraUserDragMover>();
		});
		SetShip(index, ship);
	}

	public void MoveInFromIntro()
	{
		// Starts the intro mover toward the intro point, then sets up the intro-map mover toward
		// the normal map point, which hands over to dragging when it finishes.
		MapCameraIntroMover mapCameraIntroMover = MapCameraControll.Instance.ChangeMover<MapCameraIntroMover>();
		Vector3 position = MapCameraControll.Instance.GetLookAtLocalPosition(m_IntroPositionTransform.position);
		mapCameraIntroMover.StartMoving(position, 170f, 89.99f);
		position = MapCameraControll.Instance.GetLookAtLocalPosition(m_NormalPositionTransform.position);
		MapCameraControll.Instance.ChangeMover<MapCameraIntroMapMover>().StartMoving(position, m_NormalZoom, 57f, delegate
		{
			MapCameraControll.Instance.ChangeMover<MapCameraUserDragMover>();
		});
	}

	public void OnIsland(int index)
	{
		m_LastZoomInIndex = index;
		// During a voyage, the camera follows the ship along the track from the ship's island to
		// the tapped island; if no such track exists, nothing happens. When the follow ends, the
		// level loads at the island's ship floor and x, and the camera zooms in on the ship's
		// final position.
		if (m_Ship)
		{
			StaticRunChilds(GetButton(m_ShipIndex).GetPaths(), delegate(MapTrack m)
			{
				if (m.GetProjectIndex() == index)
				{
					MapCameraFollowShipMover mapCameraFollowShipMover = MapCameraControll.Instance.ChangeMover<MapCameraFollowShipMover>();
					MapShip ship = Instance.GetShip();
					mapCameraFollowShipMover.StartMoving(m, Instance.GetShip(), 65f, delegate
					{
						MapLoader.Instance.OnLevel(index, GetButton(index).GetShipFloor(), GetButton(index).GetShipX(), m_Ship);
						Vector3 lookAtLocalPosition = MapCameraControll.Instance.GetLookAtLocalPosition(ship.GetPosition());
						MapCameraControll.Instance.ChangeMover<MapCameraIslandZoomInMover>().StartMoving(lookAtLocalPosition, 38f, false, delegate
						{
						}, index);
					});
				}
			});
		}
		else
		{
			// With no voyage active, the camera zooms straight to the island centre with the audio flag
			// set, unlike the ship route.
			Vector3 position = GetIslandPosition(index);
			MapCameraControll.Instance.ChangeMover<MapCameraIslandZoomInMover>().StartMoving(position, 38f, true, delegate
			{
			}, index);
		}
	}

	protected MapIslandButton GetButton(int index)
	{
		// Searches all island buttons in the scene on every call and returns the first one with a
		// matching index, or null.
		MapIslandButton[] array = Object.FindObjectsOfType<MapIslandButton>();
		foreach (MapIslandButton mapIslandButton in array)
		{
			if (mapIslandButton.GetProjectIndex() == index)
			{
				return mapIslandButton;
			}
		}
		return null;
	}

	public Vector3 GetIslandPosition(int index)
	{
		return MapCameraControll.Instance.GetLookAtLocalPosition(GetButton(index).GetCenterTransform().position);
	}

	protected Vector3 GetIslandShipPosition(int index)
	{
		return MapCameraControll.Instance.GetLookAtLocalPosition(GetButton(index).GetShipTransformPosition());
	}

	public bool OnBackButton()
	{
		// Pressing back while zoomed into an island zooms out and returns true; otherwise it
		// starts the map intro mover and returns false.
		if (MapCameraControll.Instance.GetComponent<CameraMoverBase>() is MapCameraIslandZoomInMover)
		{
			MapCameraControll.Instance.ChangeMover<MapCameraIslandZoomOutMover>().StartMoving(m_NormalZoom, delegate
			{
				MapCameraControll.Instance.ChangeMover<MapCameraUserDragMover>();
			});
			return true;
		}
		MapCameraControll.Instance.ChangeMover<MapCameraMapIntroMover>().StartMoving(100f, 60f);
		return false;
	}

	public void OnLevel(int index, int floor, float side)
	{
		// Zooms to the island centre, plays the tap sound, and loads the given floor and side with
		// no intro.
		MapCameraControll.Instance.ChangeMover<MapCameraIslandZoomInMover>().StartMoving(Instance.GetIslandPosition(index), 20f, false, null, index);
		SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, loop: false, null, as2D: false);
		MapLoader.Instance.OnLevel(index, floor, side, false);
	}

	public void RefreshLocks()
	{
		RunChilds(delegate(MapLevelButton b)
		{
			b.RefreshLocks();
		});
	}

	public void SetLabels(bool e)
	{
		RunChilds(delegate(MapLabel l)
		{
			l.Enable(e);
		});
	}

	public void UnpressButtons()
	{
		RunChilds(delegate(MapClickCollider b)
		{
			b.UnPress();
		});
	}

	/// <summary>
	/// Shows only the ship island's path group, and only while shiping is true. It then places the
	/// ship at the start of that island's track whose target is the same index, and reports the
	/// voyage state to the "MapShip" GUI element.
	/// </summary>
	protected void SetShip(int index, bool shiping)
	{
		m_ShipIndex = index;
		m_Ship = shiping;
		RunChilds(delegate(MapIslandButton b)
		{
			b.SetShipPaths(shiping && b.GetProjectIndex() == index);
		});
		StaticRunChilds(GetButton(m_ShipIndex).GetPaths(), delegate(MapTrack m)
		{
			if (m.GetProjectIndex() == index)
			{
				GetShip().SetPosition(m.GetPosition(0f), m.GetHeight(0f));
			}
		});
		GuiElementsManager.Instance.SetElementStatus("MapReload", "MapShip", m_Ship);
	}

	public MapShip GetShip()
	{
		// Returns the last MapShip found among the children, or null if there is none.
		MapShip result = null;
		RunChilds(delegate(MapShip s)
		{
			result = s;
		});
		return result;
	}

	public bool IsShip()
	{
		return m_Ship;
	}
}
