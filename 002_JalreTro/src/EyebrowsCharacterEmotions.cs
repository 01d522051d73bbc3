/*
 * Swaps the brows along with the expressions: after the base animation starts, the mad brow shows
 * only for Mad or Mad_NoSound and the normal brow otherwise, never both.
 */
using UnityEngine;

/// <summary>
/// Класс эмоций с бровями - при злости показывается сердитая бровь
/// </summary>
public class EyebrowsCharacterEmotions : CharacterEmotions
{
	[SerializeField] protected Transform m_NormalEyeBrow;
	[SerializeField] protected Transform m_MadEyeBrow;


	protected override void PlayAnimation(Animation animation, AnimationClip clip, ExpressionType type)
	{
		base.PlayAnimation(animation, clip, type);
		
		bool isMad = type == ExpressionType.Mad || type == ExpressionType.Mad_NoSound;
		m_NormalEyeBrow.gameObject.SetActive(!isMad);
		m_MadEyeBrow.gameObject.SetActive(isMad);
	}
}
