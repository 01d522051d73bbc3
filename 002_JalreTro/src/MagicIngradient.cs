/*
 * Holds the type and value that MagicGlassSH reads when this ingredient is snapped.
 */
using UnityEngine;

public class MagicIngradient : MonoBehaviour {
	[SerializeField] protected MagicIngradientType m_Type;
	[SerializeField] protected int m_Value;

	public MagicIngradientType GetMagicType(){
		return m_Type;
	}
	
	public int GetMagicValue(){
		return m_Value;
	}
}
