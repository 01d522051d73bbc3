/*
 * Stores one sprite in the public field m_Spite for use by other scripts.
 */
using UnityEngine;

public class MagicIngredientParticleLogo : MonoBehaviour {
	public Sprite m_Spite;
}
