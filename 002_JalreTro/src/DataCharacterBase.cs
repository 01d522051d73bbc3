/*
 * Inspector asset for any character: placement and size in the selection panel, mouth art, emotion
 * sounds given as clips or as names under Resources/Audio, and the head prefab.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName="Character Base Data",
				 menuName="GamePlay/Character Base",
				 order=1)]
public class DataCharacterBase : DataObject
{
	[FoldoutGroup("Character Data")]
	public Vector3					m_PositionInGUICorrection;

	[FoldoutGroup("Character Data")]
	public float					m_WidthInGUI = 1.5f;

	[FoldoutGroup("Character Data")]
	public float					m_ScaleInGUI = 0.75f;

	[FoldoutGroup("Character Data")]
	public Sprite[]					m_MouthSprites;

	[FoldoutGroup("Character Data")]
	public SVGImporter.SVGAsset[]	m_MouthSVG;

	[FoldoutGroup("Character Data")]
	public SoundList[]				m_EmotionSound;

    [FoldoutGroup("Character Data")]
    public SoundNameList[] m_EmotionSoundNames;

	/// <summary>
	/// Its object name is stored as HeadName in magic animal data and later reloaded from
	/// Resources/CharactersHeads, so the prefab name must match a head there.
	/// </summary>
	[FoldoutGroup("Character Data")]
	public GameObject				m_HeadObject;
}
