/*
 * Limits the dragon to a small set of face clips and keeps the fire face up while it breathes
 * fire. Names outside the accepted list fall back to Laugh, and Fire reuses the Open clip. Once
 * Fire plays, every expression other than Fire and Default is dropped with duration 0, until
 * Default clears the flag. Fire also skips the base class's CanPlay check.
 */
using System;
using UnityEngine;

public class ColorDragonEmotions : CharacterEmotions
{
	protected bool m_Fire;

	protected override AnimationClip GetClipByType(string typeS)
	{
		string[] acceptableEmotions = 
		{ "Fire", "Open", "Eat", "Neutral", "Drink"};
		
		if (System.Array.IndexOf(acceptableEmotions, typeS) < 0)
			typeS = "Laugh";
			
		if (typeS == "Fire")
			typeS = "Open";
		
		return base.GetClipByType(typeS);
	}
	
	protected override float Play (ExpressionType type, bool loop, bool silent, float time = 1)
	{
		if (type == ExpressionType.Fire)
			m_Fire = true;
		else if (type == ExpressionType.Default)
			m_Fire = false;
		else if (m_Fire)
			return 0;

		return base.Play(type, loop, silent, time);
	}
	
	protected override bool CanPlay(ExpressionType type, bool silent)
	{
		if (type == ExpressionType.Fire)
			return true;
		
		return base.CanPlay(type, silent);
	}
}
