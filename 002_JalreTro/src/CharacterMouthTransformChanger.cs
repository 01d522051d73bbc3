/*
 * Picks a mouth by activating the transform at the given index after deactivating every transform
 * in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMouthTransformChanger : MonoBehaviour
{
	[SerializeField]
	protected List<Transform> m_Transforms;
	
	public void SetMouthSprite(int id)
	{
		// Out-of-range ids snap to the nearest end, as in CharacterMouthSpriteChanger.
		id = Mathf.Clamp(id, 0, m_Transforms.Count - 1);
		
		for (int i = 0; i < m_Transforms.Count; ++i)
		{
			m_Transforms[i].gameObject.SetActive(false);
		}
		
		m_Transforms[id].gameObject.SetActive(true);
	}
}
