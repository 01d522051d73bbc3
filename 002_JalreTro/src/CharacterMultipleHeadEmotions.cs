/*
 * Expression player for characters with several heads. Each play picks one head's Animation at
 * random. Shared mouth actions run on all heads, while other expressions run on the picked head
 * and put every other head into the neutral clip.
 */
using UnityEngine;
using System;

public class CharacterMultipleHeadEmotions : CharacterEmotions
{
	[SerializeField]
	protected Animation[] m_SecAnimations;
	
	[SerializeField]
	protected string m_NeutralAnimationName;

	protected override Animation GetAnimation()
	{
		// An integer in [0, 100000) modulo the array length picks a head index.
		return m_SecAnimations[UnityEngine.Random.Range(0, 100000) % m_SecAnimations.Length];
	}

	protected override void PlayAnimation(Animation animation, AnimationClip clip, ExpressionType type)
	{
		switch (type)
		{
			// These expressions play the same clip on every head at once.
			case ExpressionType.Neutral_NoSound:
			case ExpressionType.Drink:
			case ExpressionType.Eat:
			case ExpressionType.Open:
				foreach (Animation a in m_SecAnimations)
				{
					a.Play(clip.name);
				}
				break;
			default:
				animation.Play(clip.name);

				foreach (Animation a in m_SecAnimations)
				{
					if (a != animation)
					{
						a.Play(m_NeutralAnimationName);
					}
				}
				break;
		}
	}
}
