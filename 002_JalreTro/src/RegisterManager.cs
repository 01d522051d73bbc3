/*
 * Keeps string-keyed registries of scene objects and answers queries over them, and depth-sorts
 * registered position objects for rendering. SnakeDragonRegistrator filters components afresh on
 * every query, so each call walks all entries. ZetArrangerRegistrator groups entries by hub key
 * and keeps those lists in step with the base registry; PreRender rebuilds only groups whose hubs
 * report dirty.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeDragonRegistrator : RegisterManagerModuleBase<Transform> {
	/// <summary>
	/// The key is the Transform's hash code as text, so Unregister must receive the same Transform
	/// to remove the entry.
	/// </summary>
	public void Register(Transform d) {
		Register(d.GetHashCode().ToString(), d);
	}

	public void Unregister(Transform d) {
		Unregister(d.GetHashCode().ToString());
	}

	/// <summary>
	/// Keeps roots that carry a CharacterBase and returns their DynamicObject; a root with only one
	/// of the two is skipped.
	/// </summary>
	public List<DynamicObject> GetCharacters() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (Transform value in m_ObjectsDic.Values) {
			CharacterBase component = value.GetComponent<CharacterBase>();
			if (component != null) {
				DynamicObject component2 = component.GetComponent<DynamicObject>();
				if (component2 != null) {
					list.Add(component2);
				}
			}
		}

		return list;
	}

	/// <summary>
	/// Gathers every CharacterBase that StaticRunChilds reports for each root, except one sitting
	/// on the root's own transform.
	/// </summary>
	public List<CharacterBase> GetSnappedCharacters() {
		List<CharacterBase> list = new List<CharacterBase>();
		foreach (Transform value in m_ObjectsDic.Values) {
			Transform t = value;
			StaticRunChilds(value, delegate(CharacterBase ch) {
				if (ch.transform != t) {
					list.Add(ch);
				}
			});
		}

		return list;
	}

	public List<DynamicObject> GetSmallCharacters() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (DynamicObject character in GetCharacters()) {
			if (character.GetComponent<SnakeDragonSmallMarker>() != null) {
				list.Add(character);
			}
		}

		return list;
	}

	public List<DynamicObject> GetPrisonCharacters() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (DynamicObject character in GetCharacters()) {
			if (character.GetComponent<SnakeDragonPrisonMarker>() != null) {
				list.Add(character);
			}
		}

		return list;
	}

	/// <summary>
	/// A root counts as simple when StaticRunChilds reports no DynamicObject other than the root's
	/// own.
	/// </summary>
	public List<DynamicObject> GetSimpleObjects() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (Transform value in m_ObjectsDic.Values) {
			DynamicObject dd = value.GetComponent<DynamicObject>();
			bool hasSnapped = false;
			StaticRunChilds(value, delegate(DynamicObject d) {
				if (d != dd) {
					hasSnapped = true;
				}
			});
			if (!hasSnapped) {
				list.Add(dd);
			}
		}
		return list;
	}

	public List<DynamicObject> GetDestructables() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (Transform value in m_ObjectsDic.Values) {
			StaticRunChilds(value, delegate(DynamicObject d) {
				if (d.CanRecycle()) {
					list.Add(d);
				}
			});
		}

		return list;
	}

	/// <summary>
	/// Only roots with a CharacterBase are searched; a mount qualifies when it is mounted, passes
	/// the parity test below and has a DynamicObject whose collision mask includes layer 29 or 30.
	/// </summary>
	public List<DynamicObject> GetMounts() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (Transform value in m_ObjectsDic.Values) {
			if (value.GetComponent<CharacterBase>() != null) {
				int hash = value.GetComponent<DynamicObject>().GetId().GetHashCode();
				StaticRunChilds(value, delegate(Mount m) {
					if (m != null && m.IsMounted()) {
						int num = m.GetTrigger().GetHashCode();
						// Keeps the mount when the root id's hash plus the trigger's hash is even,
						// e.g. 7 + 3 = 10 passes, 7 + 4 = 11 does not.
						if (Mathf.Abs(hash + num) % 2 == 0) {
							DynamicObject component = m.GetComponent<DynamicObject>();
							if (component != null && (IsInLayerMask(29, component.m_CollisionMask) || IsInLayerMask(30, component.m_CollisionMask))) {
								list.Add(component);
							}
						}
					}
				});
			}
		}

		return list;
	}

	/// <summary>
	/// True when the layer's bit is already set, because OR-ing it in leaves the mask unchanged;
	/// layer 29 tests bit 1 &lt;&lt; 29.
	/// </summary>
	public static bool IsInLayerMask(int layer, LayerMask layermask) {
		return layermask == (layermask | (1 << layer));
	}

	/// <summary>
	/// Only the root objects are checked; a root counts as food when its DynamicObject has the Food
	/// tag.
	/// </summary>
	public List<DynamicObject> GetFood() {
		List<DynamicObject> list = new List<DynamicObject>();
		foreach (Transform value in m_ObjectsDic.Values) {
			DynamicObject component = value.GetComponent<DynamicObject>();
			if (component != null && component.CompareTag("Food")) {
				list.Add(component);
			}
		}

		return list;
	}
}

public class SpecificKeyRegistrator : RegisterManagerModuleBase<object> { }
public class StaticObjectsRegistrator : RegisterManagerModuleBase<StaticObject> {
	public void Register(StaticObject d) {
		Register(d.GetId(), d);
	}

	public void Unregister(StaticObject d) {
		Unregister(d.GetId());
	}
}

/// <summary>
/// m_GamePosition is a working copy refreshed in PreRender and clamped in Spacing; m_Index is the
/// registration order, used to break depth ties.
/// </summary>
public class ZetArrangerEntity {
	public PositionBase m_Object;
	public Vector3 m_GamePosition;
	public int m_Index;
}

public class ZetArrangerRegistrator : RegisterManagerModuleBase<PositionBase> {
	protected Dictionary<string, List<ZetArrangerEntity>> m_SortedObjects = new Dictionary<string, List<ZetArrangerEntity>>();
	protected Dictionary<string, HashSet<PositionHub>> m_Hubs = new Dictionary<string, HashSet<PositionHub>>();
	protected int m_Index = 0;

	/// <summary>
	/// Needs a PositionHub on the object or a parent; without one nothing is stored and null is
	/// returned. Hub and entry are added only when the base registry accepts the key.
	/// </summary>
	public PositionHub Register(PositionBase o, bool leviathating) {
		PositionHub componentInParent = o.GetComponentInParent<PositionHub>();
		if (componentInParent != null) {
			string key = componentInParent.GetKey();
			if (Register(o.GetHashCode().ToString(), o)) {
				componentInParent.OnRegister(o, leviathating);
				if (!m_Hubs.ContainsKey(key)) {
					m_Hubs[key] = new HashSet<PositionHub>();
				}
				m_Hubs[key].Add(componentInParent);
				if (!m_SortedObjects.ContainsKey(key)) {
					m_SortedObjects[key] = new List<ZetArrangerEntity>();
				}
				List<ZetArrangerEntity> list = m_SortedObjects[key];
				ZetArrangerEntity zetArrangerEntity = new ZetArrangerEntity();
				zetArrangerEntity.m_Object = o;
				zetArrangerEntity.m_Index = m_Index;
				m_Index++;
				list.Add(zetArrangerEntity);
			}
		}

		return componentInParent;
	}

	/// <summary>
	/// Acts only if the base registry held the entry and the hub's key has a list; the backward
	/// scan drops just the last matching entry.
	/// </summary>
	public void Unregister(PositionBase o, PositionHub hub) {
		if (Unregister(o.GetHashCode().ToString())) {
			string key = hub.GetKey();
			if (m_SortedObjects.ContainsKey(key)) {
				hub.OnUnregister(o);
				List<ZetArrangerEntity> list = m_SortedObjects[key];
				for (int num = list.Count - 1; num >= 0; num--) {
					if (list[num].m_Object == o) {
						list.RemoveAt(num);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks from the largest z down, capping each z at the previous entry's z minus that entry's
	/// distance: z 10 (distance 2), 9.5 (distance 1), 7.9 become 10, 8, 7.
	/// </summary>
	protected void Spacing(List<ZetArrangerEntity> list) {
		float num = float.MaxValue;
		float num2 = 0f;
		for (int num3 = list.Count - 1; num3 >= 0; num3--) {
			ZetArrangerEntity zetArrangerEntity = list[num3];
			float distance = zetArrangerEntity.m_Object.GetDistance();
			float num4 = num - num2;
			if (zetArrangerEntity.m_GamePosition.z > num4) {
				zetArrangerEntity.m_GamePosition.z = num4;
			}

			num = zetArrangerEntity.m_GamePosition.z;
			num2 = distance;
			zetArrangerEntity.m_Object.SetRenderPosition(zetArrangerEntity.m_GamePosition);
		}
	}

	/// <summary>
	/// Positions are refreshed before Sort because Sort reads m_GamePosition.z; groups without a
	/// dirty hub keep their last render positions.
	/// </summary>
	public void PreRender() {
		foreach (string key in m_SortedObjects.Keys) {
			bool flag = false;
			if (m_Hubs.ContainsKey(key)) {
				foreach (PositionHub item in m_Hubs[key]) {
					flag = flag || item.IsDirty();
				}
			}

			if (flag) {
				List<ZetArrangerEntity> l = m_SortedObjects[key];
				for (int num = l.Count - 1; num >= 0; num--) {
					l[num].m_GamePosition = l[num].m_Object.GetGamePosition();
				}

				Sort(l);
				Spacing(l);
			}
		}

		foreach (HashSet<PositionHub> value in m_Hubs.Values) {
			foreach (PositionHub item2 in value) {
				item2.ResetDirty();
			}
		}
	}

	/// <summary>
	/// Insertion sort into ascending z; equal z values are ordered by descending m_Index, so
	/// entries at z 5 with indices 0 and 1 end as 1, 0.
	/// </summary>
	protected void Sort(List<ZetArrangerEntity> l) {
		int count = l.Count;
		if (count > 1) {
			for (int i = 1; i < count; i++) {
				for (int num = i; num > 0; num--) {
					float z = l[num - 1].m_GamePosition.z;
					float z2 = l[num].m_GamePosition.z;
					if (!(z > z2) && (z != z2 || l[num - 1].m_Index >= l[num].m_Index)) {
						break;
					}

					ZetArrangerEntity value = l[num - 1];
					l[num - 1] = l[num];
					l[num] = value;
				}
			}
		}
	}

	protected void Update() { }
}
