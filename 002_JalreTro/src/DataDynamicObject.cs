/*
 * Asset holding the sounds a dynamic object plays when picked up and dropped; it can be created
 * from the asset menu and defaults to Pick and Drop.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Dynamic Object Data", menuName = "GamePlay/Dynamic Object", order = 1)]
public class DataDynamicObject : DataObject
{
	[FoldoutGroup("Sounds")] public SoundType m_PickedSound = new SoundType(PickSounds.Pick);
	[FoldoutGroup("Sounds")] public SoundType m_DropedSound = new SoundType(DropSounds.Drop);
}
