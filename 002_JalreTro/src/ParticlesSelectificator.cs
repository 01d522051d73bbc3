/*
 * Pauses the listed particle systems in the menu pose and plays them in live play.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesSelectificator : SelificatorBase
{
	[SerializeField] protected List<ParticleSystem> m_Systems = default;
	/// <summary>
	/// Remembers the menu state across disabling, so OnEnable can pause the systems again after the
	/// object is re-enabled.
	/// </summary>
	protected bool m_InGui;

	protected void OnEnable ()
	{
		if (m_InGui)
		{
			SetGui();
		}
	}
	
	public override void SetGui ()
	{
		m_InGui = true;
		
		foreach (var s in m_Systems)
		{
			s.Pause();
		}
	}

	public override void SetGame ()
	{
		m_InGui = false;
		
		foreach (var s in m_Systems)
		{
			s.Play();
		}
	}
	
	public override void ResetState ()
	{
		base.ResetState();
		// Only the flag is cleared; the systems keep whatever pause or play state they had.
		m_InGui = false;
	}
}
