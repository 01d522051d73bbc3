/*
 * Sets the mouth graphic of a character from its parameters, either as a sprite from a sprite
 * array or as an SVG asset when that array is empty. It reads the CharacterBase parameters of a
 * parent object, falling back to an inspector-assigned data object. The last applied id is
 * remembered so repeated requests do nothing.
 */
using UnityEngine;

public class CharacterMouthSpriteChanger : MonoBehaviour
{
	[SerializeField]
	protected DataCharacterBase m_DynamicDataAlternative;

	/// <summary>
	/// Starts at int.MinValue so the first call always applies.
	/// </summary>
	int m_LastId = int.MinValue;
	
	SVGImporter.SVGRenderer m_SVGRenderer;
	
	SpriteRenderer m_Renderer;
	CharacterBase m_Character;
	
	void Start()
	{
		m_SVGRenderer = GetComponent<SVGImporter.SVGRenderer>();
		m_Renderer = GetComponent<SpriteRenderer>();
		m_Character = GetComponentInParent<CharacterBase>();
	}
	
	public void SetMouthSprite(int id)
	{
		if (m_LastId != id)
		{
			m_LastId = id;

			DataCharacterBase dynamicData = m_DynamicDataAlternative;

			// Parent character parameters take precedence over the inspector fallback.
			if (m_Character != null && m_Character.Parameters() != null)
			{
				dynamicData = m_Character.Parameters();
			}
			
			if (dynamicData != null)
			{
				if (dynamicData.m_MouthSprites == null || dynamicData.m_MouthSprites.Length == 0)
				{
					SetMouthSVG(dynamicData, id);
				}
				else
				{
					// Out-of-range ids snap to the nearest end; with 4 sprites, id 7 shows sprite
					// 3 and id -2 shows sprite 0.
					id = Mathf.Clamp(id, 0, dynamicData.m_MouthSprites.Length - 1);
					m_Renderer.sprite = dynamicData.m_MouthSprites[id];
				}
			}
			else
			{
				Debug.LogWarning("Character base not found " + name);
			}
		}
	}
	
	public void SetMouthSVG(DataCharacterBase prm, int index)
	{
		try
		{
			SVGImporter.SVGAsset[] mouthcSvg = prm.m_MouthSVG;
			
			if (mouthcSvg != null)
			{
				// Warns about an out-of-range index but still clamps it and shows the nearest SVG.
				if (index < 0 || index >= mouthcSvg.Length)
				{
					Debug.LogWarning("mouth svg index too much " + index + " >= " + mouthcSvg.Length);
				}
				
				index = Mathf.Clamp(index, 0, mouthcSvg.Length - 1);
				
				m_SVGRenderer.vectorGraphics = mouthcSvg[index];
			}
		}
		catch (System.Exception e)
		{
			Debug.Log(this.name);
			Debug.Log(e.Message);
		}
	}	
}
