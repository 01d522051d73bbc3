/*
 * Inspector asset holding the skeleton look that Character reads: body tint, whether hands and
 * feet are replaced, and paired normal and dwarf sprites and body meshes chosen by SetDwarf.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName="Character Data",
				 menuName="GamePlay/Character",
				 order=1)]
public class DataCharacter : DataCharacterBase
{
	[FoldoutGroup("Character Data")]
	public int						m_InitialClothesID = 0;

	[FoldoutGroup("Character Data")]
	public Color 					m_BodyColor	= Color.white;

	/// <summary>
	/// When false, Character.Init sets neither the limb art nor the body colour; the head is still
	/// applied.
	/// </summary>
	[FoldoutGroup("Character Data")]
	public bool						m_ReplaceHandsAndFoots = true;

	[FoldoutGroup("Character Data")]
	public Sprite 					m_DwarfHand;

	[FoldoutGroup("Character Data")]
	public Sprite 					m_DwarfFoot;

	[FoldoutGroup("Character Data")]
	public Mesh 					m_DwarfBody;

	[FoldoutGroup("Character Data")]
	public Sprite 					m_Hand;

	[FoldoutGroup("Character Data")]
	public Sprite 					m_Foot;

	[FoldoutGroup("Character Data")]
	public Mesh 					m_Body;
}
