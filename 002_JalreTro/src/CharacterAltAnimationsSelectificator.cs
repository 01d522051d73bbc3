/*
 * Extends the character switch with extra legacy Animation components that stop in the menu pose
 * and play again in live play or after ResetState.
 */
using System.Linq;
using UnityEngine;

public class CharacterAltAnimationsSelectificator : CharacterSelectificator
{
	[SerializeField] protected Animation[] m_Animations;

	public override void SetGame ()
	{
		base.SetGame();
		
		Animate(true);
	}
	
	public override void SetGui ()
	{
		base.SetGui();
		
		Animate(false);
	}
	
	public override void ResetState ()
	{
		base.ResetState();
		
		Animate(true);
	}
	
	/// <summary>
	/// m_Animations must be non-null here, since only AddAnimation creates it when missing; when
	/// stopping, Stop runs before autoplay is cleared.
	/// </summary>
	protected void Animate (bool e)
	{
		foreach (var i in m_Animations)
		{
			if (e)
			{
				i.playAutomatically = true;
				i.Play();
			}
			else
			{
				i.Stop();
				i.playAutomatically = false;
			}
		}
	}

	public void AddAnimation (Animation a)
	{
		if (m_Animations == null)
			m_Animations = new Animation[0];

		// Arrays cannot grow, so each call rebuilds the array through a list; the same Animation
		// can be added twice and will be played twice.
		var list = m_Animations.ToList();
		list.Add(a);
		m_Animations = list.ToArray();
	}
}
