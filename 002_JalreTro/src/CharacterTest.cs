/*
 * Checks each CharacterBase for missing parameter data, null emotion sound entries, a missing
 * ObjectDragger and a skeleton without a top, logging one warning per problem.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterTest : ObjectTestBase
{
	override public void Do()
	{
		List<CharacterBase> candidates = GetAllComponents<CharacterBase>();
		
		foreach(var cb in candidates)
		{
			Test(cb);
		}
	}

	/// <summary>
	/// Static so one character can be checked directly without scanning the scene.
	/// </summary>
	static public void Test(CharacterBase cb)
	{
		//parameters test
		DataCharacterBase db = cb.Parameters();
		if(db == null)
		{
			Debug.LogWarning("Character base test : parameters == null");
		}
		else
		{
			// Null lists are skipped; only null entries inside a present list are reported.
			if(db.m_EmotionSound != null)
			{
				foreach(var snd in db.m_EmotionSound)
				{
					if(snd == null)
					{
						Debug.LogWarning("Character base test emotion sound == null " + cb.name);
					}
					else
					{
						foreach(var sndr in snd.m_Sounds)
						{
							if(sndr == null)
							{
								Debug.LogWarning("Character base test emotion sound entity == null " + cb.name);
							}			
						}
					}
				}
			}
			
			if(db.m_EmotionSoundNames != null)
			{
				foreach(var ss in db.m_EmotionSoundNames)
				{
					if(ss == null)
					{
						Debug.LogWarning("Character base test  emotion sound names == null " + cb.name);
					}
				}
			}
		}

		// CharacterNoGuiBase characters are exempt from the dragger requirement.
		if(!(cb is CharacterNoGuiBase))
		{
			if(cb.GetComponent<ObjectDragger>() == null)
			{
				Debug.LogWarning("Character dragger == null " + cb.name);
			}
		}

		//scelet test
		var scelet = cb.GetComponent<CharacterScelet>();
		// Only a present CharacterScelet is checked; lacking one is not a warning.
		if(scelet != null)
		{
			if(scelet.m_Top == null)
			{
				Debug.LogWarning(cb.name + " has no top in scelet");
			}
		}
	}

}
