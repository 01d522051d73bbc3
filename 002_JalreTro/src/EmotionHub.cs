/*
 * Holds one expression type, set in the inspector, on its GameObject.
 */
using UnityEngine;

public class EmotionHub : MonoBehaviour
{
	[SerializeField]
	public ExpressionType m_Emotion;

}
