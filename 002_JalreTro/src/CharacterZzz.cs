/*
 * Switches the particles off with Enable(false, true), both at init and after every reset.
 */
using UnityEngine;

public class CharacterZzz : ParticlesController
{
	protected override void Init()
	{
		base.Init();

		Enable(false, true);
	}

	public override void ResetState()
	{
		base.ResetState();

		Enable(false, true);
	}
}
