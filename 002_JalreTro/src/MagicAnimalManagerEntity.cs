/*
 * Links one SproutType to the sprout prefabs that MagicAnimalManager picks by index.
 */
using UnityEngine;
public class MagicAnimalManagerEntity : MonoBehaviour {
	#region Fields
	public SproutType m_Type;
	public GameObject[] m_Sprouts;
	#endregion
}
