/*
 * Swaps the dragon between loose parts and a single assembled character, driven by a two-state
 * animation. Template parts fill empty slots, and real parts are counted by distinct view type.
 * When the animation runs toward its true state and crosses 0.28, CreateCharacterIfPossible packs
 * a complete set of six into save data and replaces every part with one ColorDragon object snapped
 * into m_Holder. Running back past 0.6, CreatePartsIfPossible unpacks that data into parts again.
 * The dome view follows whether any real part exists. PostLoad must run first, because it
 * registers the animation callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragonComposition : ColorComposition
{
	[SerializeField]
	protected OptiTwoStateAnimationController m_Animation;

	[SerializeField]
	protected SnapperHolder m_Holder;

	[SerializeField]
	protected DragonDome m_Dome;

	[SerializeField]
	protected StaticHint m_Hint;

	[SerializeField]
	protected SoundType m_AudioType;

	/// <summary>
	/// Previous animation progress, so AnimationProcess can detect a threshold being crossed
	/// between two callbacks. Starting at 1 lets a reverse run cross 0.6 on its very first
	/// callback.
	/// </summary>
	protected float m_LastF = 1f;

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Called when the animation finishes, with the state it ended in. In the false (parts) state
	/// the dome is hidden and physics on moving end is re-enabled. In the true state the dome shows
	/// only if a real part is present. Both bodies walks run afterwards so the changed enable flags
	/// take effect.
	/// </summary>
	protected void EndAnimation(bool s)
	{
		if (!s)
		{
			SetPhysicsOnMovingEnd(true);
			m_Dome.SetView(DragonDomeView.Nothing, false);
		}
		else if (ContainsNotTemplateParts())
		{
			m_Dome.SetView(DragonDomeView.VisualAndPhysics, false);
		}
		else
		{
			m_Dome.SetView(DragonDomeView.Nothing, false);
		}
		m_Holder.RunChilds(delegate(PhysicsBody body)
		{
			body.Refresh();
		});
		RunChilds(delegate(PhysicsBody body)
		{
			body.Refresh();
		});
	}

	/// <summary>
	/// Acts only on a crossing, so each creation runs once per run. Example: in the true state,
	/// m_LastF 0.25 and f 0.3 create the character; the next call has m_LastF 0.3 and does nothing.
	/// </summary>
	protected void AnimationProcess(float f)
	{
		if (m_Animation.GetLastState())
		{
			float num = 0.28f;
			if (m_LastF <= num && f > num)
			{
				CreateCharacterIfPossible();
			}
		}
		else
		{
			float num2 = 0.6f;
			if (m_LastF > num2 && f <= num2)
			{
				CreatePartsIfPossible();
			}
		}
		// Must come after the checks, or the crossing would compare the current value with itself.
		m_LastF = f;
	}

	public override void StartCompositor(Compositor c, Transform parent)
	{
		m_Animation.SetSpeed(1.4f);
		m_Animation.Play(false);
		m_Dome.SetView(DragonDomeView.OnlyPhysics, false);
		// Colors are randomized only for an empty dragon: nothing snapped in the holder and no
		// real parts.
		if (m_Holder.GetAnySnappedSnapper() == null && !ContainsNotTemplateParts())
		{
			RandomizeColors();
		}
		base.StartCompositor(c, parent);
		m_Hint.StopHint();
	}

	/// <summary>
	/// Turns physics on moving end off after the base stop (which switches every body off), then
	/// plays toward the true state, which later builds the character. A partial set keeps the
	/// visible dome. A full set of six, or no real parts at all, gets the physics-only dome.
	/// </summary>
	public override void StopCompositor()
	{
		base.StopCompositor();
		SetPhysicsOnMovingEnd(false);
		m_Animation.SetSpeed(1f);
		m_Animation.Play(true);
		if (ContainsNotTemplateParts() && !ProperNotTemplatePartsCount())
		{
			m_Dome.SetView(DragonDomeView.VisualAndPhysics, false);
		}
		else
		{
			m_Dome.SetView(DragonDomeView.OnlyPhysics, false);
		}
	}

	public override void Colorify(GameObject obj)
	{
		ColorDragonCharacter.Colorify(obj, m_Colors);
	}

	protected override int GetInitialColor(int type)
	{
		return ColorDragonCharacter.GetInitialColor(type);
	}

	/// <summary>
	/// Proceeds only with exactly six distinct non-additional real view types. Template parts are
	/// destroyed before the save data is built. Then the new character is snapped and every
	/// remaining part object is destroyed.
	/// </summary>
	protected void CreateCharacterIfPossible()
	{
		if (!ProperNotTemplatePartsCount())
		{
			return;
		}
		List<GameObject> list = new List<GameObject>();
		RunChilds(delegate(DragonObjectType dot)
		{
			if (dot.IsTemplatePart())
			{
				list.Add(dot.gameObject);
			}
		});
		foreach (GameObject item in list)
		{
			GameObjectHelper.SafeDestroyObject(item);
		}
		ColorDragonMicroSaveData microData = ColorDragonCharacter.BuildMicroSaveData(this);
		GameObject value = ObjectInstanceCreator.StaticCreateObject(PrefabsManager.Instance.GetPrefab("ColorDragon"));
		StaticRun(value.transform, delegate(ColorDragonCharacter c)
		{
			c.ApplyState(microData);
		});
		m_Holder.FastSnap(value.GetComponent<Snapper>());
		// Copies fire index and time from each fire in the composition to each fire on the
		// character; with several source fires, the last one visited wins.
		StaticRunChilds(value.transform, delegate(ColorDragonFire f)
		{
			RunChilds(delegate(ColorDragonFire f2)
			{
				f.SetFireIndex(f2.GetFireIndex(), true, f2.GetFireTime());
			});
		});
		// A set, so an object carrying several DragonObjectType components is destroyed once.
		// Objects are collected first and destroyed after the walk.
		HashSet<GameObject> hashSet = new HashSet<GameObject>();
		RunChilds(delegate(DragonObjectType dot)
		{
			hashSet.Add(dot.gameObject);
		});
		foreach (GameObject item2 in hashSet)
		{
			GameObjectHelper.SafeDestroyObject(item2);
		}
	}

	/// <summary>
	/// Does nothing when the holder is empty. Otherwise it rebuilds the parts from the character's
	/// state, fills missing view types with templates, hands fire state back, and then releases and
	/// destroys the character.
	/// </summary>
	protected void CreatePartsIfPossible()
	{
		Snapper anySnappedSnapper = m_Holder.GetAnySnappedSnapper();
		if (!(anySnappedSnapper != null))
		{
			return;
		}
		anySnappedSnapper.Run(delegate(ColorDragonCharacter c)
		{
			ColorDragonMicroSaveData colorDragonMicroSaveData = (ColorDragonMicroSaveData)c.GetState();
			for (int i = 0; i < colorDragonMicroSaveData.Paths.Length; i++)
			{
				// Makes stored paths relative to this composition, e.g. "Scaler/Model/Body/Part"
				// becomes "Body/Part".
				colorDragonMicroSaveData.Paths[i] = colorDragonMicroSaveData.Paths[i].Replace("Scaler/Model/", "");
			}
			for (int j = 0; j < colorDragonMicroSaveData.Ids.Length; j++)
			{
				// Ids and Paths are paired by index, and parts are snapped in that order, so a
				// holder inside a part exists before later paths reach it.
				GameObject gameObject = ObjectInstanceCreator.StaticCreateObject(PrefabsManager.Instance.GetPrefab(colorDragonMicroSaveData.Ids[j]));
				string path = colorDragonMicroSaveData.Paths[j];
				((Component)base.transform.Find(path)).GetComponent<SnapperHolder>().FastSnap(gameObject.GetComponent<Snapper>());
				// Later paths name the slot object as "Part". After snapping, they are rewritten
				// to the new instance's name, e.g. "Body/Part/Head" becomes "Body/<instance
				// name>/Head", so Find can reach holders nested on the new part.
				for (int k = j + 1; k < colorDragonMicroSaveData.Paths.Length; k++)
				{
					colorDragonMicroSaveData.Paths[k] = colorDragonMicroSaveData.Paths[k].Replace(path + "/Part", path + "/" + gameObject.name);
				}
			}
			base.ApplyState(colorDragonMicroSaveData.Colors);
			// Walks view types in ascending enum value order and stops at Undefined. Each type
			// before it that has no part gets a template through RecreatePart with no old object.
			using (IEnumerator<DragonViewType> enumerator = Enumerable.Cast<DragonViewType>(Enum.GetValues(typeof(DragonViewType))).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DragonViewType v = enumerator.Current;
					if (v == DragonViewType.Undefined)
					{
						break;
					}
					bool found = false;
					RunChilds(delegate(DragonObjectType dot)
					{
						if (dot.GetObjectType() == v)
						{
							found = true;
						}
					});
					if (!found)
					{
						RecreatePart(null, v);
					}
				}
			}
		});
		RunChilds(delegate(CompositorObjectBehaviourModel b)
		{
			b.SetCompositor(m_Compositor);
		});
		anySnappedSnapper.GetParentObject().RunChilds(delegate(ColorDragonFire f)
		{
			RunChilds(delegate(ColorDragonFire f2)
			{
				f2.SetFireIndex(f.GetFireIndex(), true, f.GetFireTime());
			});
		});
		// The character is released before it is destroyed, so the holder no longer references it.
		anySnappedSnapper.GetSnapperHolder().ForcedRelease(anySnappedSnapper);
		GameObjectHelper.SafeDestroyObject(anySnappedSnapper.gameObject, false);
		((DragonCompositor)m_Compositor).PostCreateParts();
		m_Compositor.RefreshColor();
		RefreshColors();
	}

	/// <summary>
	/// Sets the animation to its true state and registers the callbacks. A loaded full set is then
	/// merged into the character right away. The dome is set with fast = true.
	/// </summary>
	public override void PostLoad()
	{
		base.PostLoad();
		m_Animation.Play(true, true);
		m_Animation.SetAnimationEndMethod(EndAnimation);
		m_Animation.SetAnimationProcessMethod(AnimationProcess);
		CreateCharacterIfPossible();
		if (ContainsNotTemplateParts())
		{
			m_Dome.SetView(DragonDomeView.VisualAndPhysics, true);
		}
		else
		{
			m_Dome.SetView(DragonDomeView.Nothing, true);
		}
	}

	public bool ContainsNotTemplateParts()
	{
		return GetNotTemplatePartsCount(true) > 0;
	}

	protected bool ProperNotTemplatePartsCount()
	{
		// True only for exactly six distinct non-additional real types; duplicates of a type count
		// once.
		return GetNotTemplatePartsCount(false) == 6;
	}

	/// <summary>
	/// Counts distinct view types, not objects. Template parts are never counted. Additional
	/// objects are counted only when includeAdditionals is true.
	/// </summary>
	public int GetNotTemplatePartsCount(bool includeAdditionals)
	{
		HashSet<DragonViewType> hashSet = new HashSet<DragonViewType>();
		RunChilds(delegate(DragonObjectType dot)
		{
			if (!dot.IsTemplatePart() && (includeAdditionals || !dot.IsAdditional()))
			{
				hashSet.Add(dot.GetObjectType());
			}
		});
		return hashSet.Count;
	}

	public override StateMicroSaveData GetState()
	{
		// Keys and Values of the same dictionary enumerate in matching order, so Type[i] pairs
		// with Index[i].
		return new ColorCompositionMicroSaaveData
		{
			Type = m_Colors.Keys.ToArray(),
			Index = m_Colors.Values.ToArray()
		};
	}

	/// <summary>
	/// Replaces all colors. Entries are paired by index, so Index must be at least as long as Type;
	/// a repeated type keeps its last index.
	/// </summary>
	public override void ApplyState(StateMicroSaveData data)
	{
		ColorCompositionMicroSaaveData colorCompositionMicroSaaveData = (ColorCompositionMicroSaaveData)(object)data;
		m_Colors.Clear();
		for (int i = 0; i < colorCompositionMicroSaaveData.Type.Length; i++)
		{
			m_Colors[colorCompositionMicroSaaveData.Type[i]] = colorCompositionMicroSaaveData.Index[i];
		}
	}

	/// <summary>
	/// Creates a template part of the given type and snaps it into the first holder that accepts
	/// it. With no old object, an occupied holder also qualifies and its part is exchanged. With an
	/// old object, only empty holders or the one holding that object qualify. Clearing gameObject
	/// stops later holders from snapping it again. A template that nothing accepts is destroyed.
	/// </summary>
	public void RecreatePart(BehaviourModelBase oldObjectBehaviourModel, DragonViewType type)
	{
		GameObject gameObject = ObjectInstanceCreator.StaticCreateObject(DragonHouseManager.Instance.GetColorDragonTemplate(type));
		gameObject.GetComponent<CompositorObjectBehaviourModel>().SetCompositor(m_Compositor);
		RunChilds(delegate(CompositorSnapperHolder sh)
		{
			if (!(gameObject == null))
			{
				Snapper component = gameObject.GetComponent<Snapper>();
				Snapper anySnappedSnapper = sh.GetAnySnappedSnapper();
				if (sh.CanSnap(component) && component.CanBeSnapped(sh) && (anySnappedSnapper == null || oldObjectBehaviourModel == null || ((Component)anySnappedSnapper).transform == ((Component)oldObjectBehaviourModel).transform))
				{
					sh.FastSnap(component);
					if (anySnappedSnapper != null)
					{
						CompositorSnapperHolder.ExchangeParts(anySnappedSnapper, component);
					}
					gameObject = null;
				}
			}
		});
		if (gameObject != null)
		{
			GameObjectHelper.SafeDestroyObject(gameObject, false);
		}
	}

	/// <summary>
	/// Switches each template part to its "PostDrag" placement model, which for templates is the
	/// fade-and-destroy model. Parts are collected before switching.
	/// </summary>
	public void DestroyTemplateParts()
	{
		List<BehaviourModelBase> parts = new List<BehaviourModelBase>();
		RunChilds(delegate(DragonObjectType dot)
		{
			if (dot.IsTemplatePart())
			{
				dot.Run(delegate(BehaviourModelBase b)
				{
					parts.Add(b);
				});
			}
		});
		foreach (BehaviourModelBase item in parts)
		{
			item.CreatePlacementModel("PostDrag");
		}
	}

	/// <summary>
	/// Makes three passes over the template list. A placed template is nulled so it is placed at
	/// most once. A template that fits no empty holder is destroyed and retried on the next pass,
	/// where a holder may have become available.
	/// </summary>
	public void CreateTemplateParts()
	{
		GameObject[] array = DragonHouseManager.Instance.GetColorDragonTemplates().ToArray();
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j] == null)
				{
					continue;
				}
				GameObject gameObject = ObjectInstanceCreator.StaticCreateObject(array[j]);
				Snapper newSnapper = gameObject.GetComponent<Snapper>();
				RunChilds(delegate(CompositorSnapperHolder sh)
				{
					if (!(sh.GetAnySnappedSnapper() != null) && sh.CanSnap(newSnapper) && newSnapper.CanBeSnapped(sh))
					{
						sh.FastSnap(newSnapper);
						array[j] = null;
						gameObject = null;
					}
				});
				if (gameObject != null)
				{
					GameObjectHelper.SafeDestroyObject(gameObject, false);
				}
			}
		}
	}
}
