/*
 * Squashes and re-centres the body coat root of a CharacterScelet by a factor, either at once when
 * silent or as a 0.3-second tween.
 */
using UnityEngine;

public class CharacterCoat : InteractableObject
{
	protected Vector3 m_Scale = Vector3.one;
	
	public void SetScale(float sc, bool silent)
	{
		Run<CharacterScelet>((s) =>
		{
			if (s.m_BodyCoatRoot != null)
			{
				// For sc = 0.5, coords is 0.5, so the root scales to (0.75, 0.5, 1) and moves up
				// by 0.1; sc = 1 gives unit scale and no offset.
				float coords = 1f - sc;
				
				Vector3 tranlate = new Vector3(0f, 0.2f * coords, 0f);
				Vector3 scale = new Vector3(0.5f + 0.5f * sc, sc, 1f);
				
				if (silent)
				{
					s.m_BodyCoatRoot.localScale = scale;
					s.m_BodyCoatRoot.localPosition = tranlate;
				}
				else
				{
					TweenAdaptive.Begin(s.m_BodyCoatRoot).DontUseAdaptivity().LocalScale(scale, 0.3f, true).LocalPosition(tranlate, 0.3f).Go();
				}
			}
		});
	}
}
