/*
 * Saves and rebuilds a composed dragon. BuildMicroSaveData walks a finished DragonComposition and
 * records each part's prefab id, the model path it must hang under and the name of its attachment
 * pivot, together with the composition's colors. ApplyState replays that data: it instantiates
 * each prefab under its path, then runs every dragon component's post-creation setup in a fixed
 * order, at unit scale and unflipped. Finally it restores the flip and recolors all parts.
 * GetState returns whatever data was last applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ColorDragonMicroSaveData : StateMicroSaveData
{
	/// <summary>
	/// Ids, Paths and DisplacementName are parallel arrays, with one entry per part at the same
	/// index.
	/// </summary>
	public string[] Ids;
	public string[] Paths;
	public string[] DisplacementName;
	public ColorCompositionMicroSaaveData Colors;
}

public class ColorDragonCharacter : CharacterBase
{
	protected ColorDragonMicroSaveData m_Data;
	
	public static ColorDragonMicroSaveData BuildMicroSaveData(DragonComposition composition)
	{
		ColorDragonMicroSaveData data = new ColorDragonMicroSaveData();
		
		List<string> ids = new List<string>();
		List<string> paths = new List<string>();
		List<string> disName = new List<string>();
		composition.RunChilds<DynamicObject>(o => 
		{
			string id = RegistratorNamesAndIds.TruncateId(o.name);  
			ids.Add(id);
			
			string path = o.GetSavePath();
			
			// Turns the composition's save path into a path inside this character's model. Any
			// segment starting at '%' is removed up to, but not including, the next '/'.
			path = path.Replace("(", string.Empty);
			path = path.Replace(")", string.Empty);
			path = path.Replace("DragonComposition", "Scaler/Model");
			int pos = path.IndexOf("%");
			if (pos >= 0)
			{
				int pos2 = path.IndexOf("/", pos);				
				path = path.Remove(pos, pos2 - pos);
			}
			
			paths.Add(path);		

			Snapper snapper = o.GetComponent<Snapper>();
			if (snapper == null)
				AnalyticsManager.LogException(new Exception("HIDDEN. Color dragon BuildMicroSaveData snaper == null"), string.Empty);
			
			SnapperHolder sholder = snapper != null ? snapper.GetSnapperHolder() : null;
			if (snapper != null && sholder == null)
				AnalyticsManager.LogException(new Exception("HIDDEN. Color dragon BuildMicroSaveData sh == null"), 
											"name " + snapper.name);
			
			disName.Add(sholder != null ? sholder.GetSnapperHolderTransformName() : string.Empty);
		});
		
		// A part's path first names its parent part by id. Each replacement swaps that id for the
		// parent's own path plus "/Part", the name ApplyState gives every instantiated part.
		// Repeating five times resolves chains of nested parts, e.g. a horn on a head on a body
		// ends up with a path that runs through two "Part" nodes.
		for (int steps = 0; steps < 5; steps++)
		{
			for (int i = 0; i < ids.Count; i++)
				for (int k = 0; k < ids.Count; k++)
					paths[k] = paths[k].Replace(ids[i], paths[i] + "/Part");
		}
		
		data.Ids = ids.ToArray();
		data.Paths = paths.ToArray();
		data.DisplacementName = disName.ToArray();
		data.Colors = (ColorCompositionMicroSaaveData)composition.GetState();
		
		return data;
	}
	
	public override void ApplyState(StateMicroSaveData data)
	{	
		m_Data = (ColorDragonMicroSaveData)data;

		// Tracks placed ids across passes, so each id is instantiated at most once. Two entries
		// with the same id therefore yield one placed part.
		HashSet<string> processed = new HashSet<string>();
		
		// A part's path runs through its parent's "Part" child, so transform.Find succeeds only
		// once the parent exists. Five passes let parents get placed first, whatever order the
		// entries are in.
		for (int steps = 0; steps < 5; steps ++)
		{			
			for (int k = m_Data.Ids.Length - 1; k >= 0; k--)
			{
				if (processed.Contains(m_Data.Ids[k]))
					continue;
				
				Transform path = transform.Find(m_Data.Paths[k]);
				if (path != null)
				{
					GameObject source = PrefabsManager.Instance.GetPrefab(m_Data.Ids[k]); 	
					GameObject part = (GameObject)Instantiate(source);
					
					StaticRunChilds<ColorDragonPart>(part.transform, c => c.CleanParts());
					
					// This name must match the "/Part" suffix that BuildMicroSaveData writes into
					// child paths.
					part.name = "Part";
					part.transform.parent = path;
					part.transform.Identity();
					
					// Shifts the part so its named pivot, not its origin, sits on the path's
					// position. If the names array is missing or shorter than the entries, the
					// part stays at the parent's origin.
					if (m_Data.DisplacementName != null && m_Data.DisplacementName.Length > k)
					{
						Transform pivot = InteractableObject.FindInObjectScope(part.transform, m_Data.DisplacementName[k]);
						if (pivot != null)
							part.transform.localPosition = -pivot.localPosition;
					}
					
					processed.Add(m_Data.Ids[k]);
				}
			}
		}
		
		// The setup steps below measure marker positions. They therefore run at unit scale and
		// with the flip turned off; scale and flip are restored once they finish.
		Vector3 sourceScale = transform.localScale;
		transform.localScale = Vector3.one;

		bool flip = false;
		Run<ColorDragonFlipDragger>(fd => 
		{
			flip = fd.GetFlip();
			fd.SetFlip(false);
		});
		
		RunChilds<ColorDragonHandsMount>(c => c.PostCharacterCreate());		
		RunChilds<ColorDragonFlipDragger>(c => c.PostCharacterCreate());
		RunChilds<ColorDragonSelectificator>(c => c.PostCharacterCreate());
		RunChilds<ColorDragonBrushEffect>(c => c.PostCharacterCreate(m_Data.Colors));
		RunChilds<ColorDragonWetEffect>(c => c.PostCharacterCreate());
		RunChilds<ColorDragonPartsRoot>(c => c.PostCharacterCreate());
		// The animator and bottom read marker transforms that only exist once the parts above have
		// been placed.
		RunChilds<ColorDragonAnimator>(c => c.PostCharacterCreate());
		RunChilds<ColorDragonBottom>(c => c.PostCharacterCreate());
		RunChilds<ColorDragonHeadControl>(c => c.PostCharacterCreate());
		RunChilds<ColorDragonHint>(c => c.PostCharacterCreate());
		RunChilds<BubblesEffect>(c => c.AutoFoundEntities());
		
		// If several selectors exist, the last one found supplies the data and pitch.
		RunChilds<ColorDragonCharDataSelector>(c => m_ParameterObject = c.ReturnCharData());
		float customPitch = 1.0f;
		RunChilds<ColorDragonCharDataSelector>(c => customPitch = c.ReturnCharVoicePitch());
		Run<CharacterSound>(s => s.SetPitch(customPitch));
		
		transform.localScale = sourceScale;		

		Run<ColorDragonFlipDragger>(fd => fd.SetFlip(flip));
		
		// recolorify
		
		Dictionary<int, int> colors = new Dictionary<int, int>();
		// If the same type appears more than once, the later index overwrites the earlier one.
		for (int i = 0; i < m_Data.Colors.Index.Length; i++)
			colors[m_Data.Colors.Type[i]] = m_Data.Colors.Index[i];
		
		Colorify(gameObject, colors);	
		
		RunChilds<DragonSvgMerge>(m => m.Merge());
	}
	
	public override StateMicroSaveData GetState()
	{
		return m_Data;
	}
	
	/// <summary>
	/// A type with no saved color gets a random one, stored in the dictionary. Every later lookup
	/// of that type in the same Colorify pass then gets the same index.
	/// </summary>
	protected static int GetColorIndex(Dictionary<int, int> colors, int t)
	{
		if (!colors.ContainsKey(t))
			colors[t] = GetInitialColor(t);
			
		return colors[t];
	}
	
	/// <summary>
	/// Each typed node takes its main color from its own type's index. Each converter and line
	/// under it gets a second color by its secondary type. Gemstone_bottom and Insoles use
	/// alternate palettes at the node's own index. The left and right eye linings use the second
	/// alternate palette at the Body and Eyes indices. Any other type uses the main palette at that
	/// type's own index. Both component kinds follow the same rules.
	/// </summary>
	public static void Colorify(GameObject obj, Dictionary<int, int> colors)
	{	
		StaticRunChilds<DragonObjectType>(obj.transform, d => 
		{
			int type = (int)d.GetObjectType();			
			int index = GetColorIndex(colors, type);
						
			Color mainColor = DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColor,
															index);
			
			d.RunChildsObjectScope<DragonSpriteConverter>(cc => 
			{
				int t = (int)cc.GetSecColorType();
				if (t == (int)DragonViewType.Gemstone_bottom)
					cc.SetColors(mainColor, DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate,
															index));
				else if (t == (int)DragonViewType.Insoles)
					cc.SetColors(mainColor, DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate2,
															index));
				else if (t == (int)DragonViewType.Left_eye_lining)
				{
					int body = GetColorIndex(colors, (int)DragonViewType.Body);
					cc.SetColors(mainColor,
						DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate2,
															body));
				}
				else if (t == (int)DragonViewType.Right_eye_lining)
				{
					int eye = GetColorIndex(colors, (int)DragonViewType.Eyes);
					cc.SetColors(mainColor,
						DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate2,
															eye));
				}					
				else
				{
					int secIndex = GetColorIndex(colors, t);

					cc.SetColors(mainColor, DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColor,
															secIndex));
				}
			});

			d.RunChildsObjectScope<ColorDragonAdvancedLineOnTransforms>(cc => 
			{
				int t = (int)cc.GetSecColorType();
				if (t == (int)DragonViewType.Gemstone_bottom)
					cc.SetColors(mainColor, DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate,
															index));
				else if (t == (int)DragonViewType.Insoles)
					cc.SetColors(mainColor, DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate2,
															index));
				else if (t == (int)DragonViewType.Left_eye_lining)
				{
					int body = GetColorIndex(colors, (int)DragonViewType.Body);
					cc.SetColors(mainColor,
						DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate2,
															body));
				}
				else if (t == (int)DragonViewType.Right_eye_lining)
				{
					int eye = GetColorIndex(colors, (int)DragonViewType.Eyes);
					cc.SetColors(mainColor,
						DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate2,
															eye));
				}					
				else
				{
					int secIndex = GetColorIndex(colors, t);

					cc.SetColors(mainColor, DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColor,
															secIndex));
				}
			});
		});
	}

	public static int GetInitialColor(int type)
	{
         // A random number in [0, 1000000) is reduced modulo the palette size; for example, 123457
         // with 12 colors gives index 1.
         return (int)Mathf.Abs(UnityEngine.Random.Range(0, 1000000)) %  
				DragonHouseManager.Instance.GetDragonsColorsCount();	
	}
}
