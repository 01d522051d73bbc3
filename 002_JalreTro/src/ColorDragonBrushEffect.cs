/*
 * Colors the dragon's brushable hair from its saved body color. The color entry whose type is Body
 * supplies one index, which gives a main and an alternate palette color. Both stay white if there
 * is no Body entry, and the last Body entry wins if there are several. The pair is then pushed to
 * every HorseHairController below this object.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;
using Object=UnityEngine.Object;

public class ColorDragonBrushEffect : HorseBrushEffect
{
	public void PostCharacterCreate(ColorCompositionMicroSaaveData colors)
	{
		Color c1 = Color.white;
		Color c2 = Color.white;
		
		for (int i = 0; i < colors.Type.Length; i++)
		{
			if (colors.Type[i] == (int)DragonViewType.Body)
			{
				c1 = DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColor,
															colors.Index[i]);
				c2 = DragonHouseManager.Instance.GetColor(CompositorObjectColorContainerType.DragonColorAlternate,
															colors.Index[i]);				
			}
		}
		
		RunChilds<HorseHairController>(c => c.SetColors(c1, c2));
	}
}
