/*
 * Base for components that switch an object between its still menu pose (SetGui) and live play
 * (SetGame). Both virtual methods do nothing here; subclasses call SetGuiUniversal or
 * SetGameUniversal to apply shared steps to eyes, emotions, head rolling, effects and any children
 * that implement InvokeGameGuiInterface.
 */
using UnityEngine;

public class SelificatorBase : InteractableObject
{
	virtual public void SetGui ()
	{

	}

	protected void SetGuiUniversal ()
	{
		this.Run<CharacterEyes>(a => a.SetAnimationState(CharacterEyesState.Opened));
		this.Run<CharacterEmotions>(a => a.PlayExpression(ExpressionType.Neutral_NoSound, false, true, 1f));
		this.RunChilds<HeadRoller>(a => a.Pause(true));
		this.RunChilds<WetEffect>(a => a.SetOn(false));
		this.RunChilds<Putos>(a => a.Active(PutosSpriteType.None));
		this.RunChilds<BubblesEffect>(a => a.RefreshParticles());
		// The "selector" key must match the one in SetGameUniversal, so that call undoes exactly
		// this disable.
		this.RunChilds<RandomZigZagFlyHub>(a => a.Enable(false, "selector"));
		this.RunChilds<InteractableObject>(a =>
		{
			if (a is InvokeGameGuiInterface)
			{
				((InvokeGameGuiInterface) a).InvokeGui();
			}
		});
		// Resolvers are destroyed rather than paused, so SetGameUniversal has nothing to restore
		// for them.
		this.RunChilds<MagicDrinkResolver>(r => r.SelfDestruction());
    }

	virtual public void SetGame ()
	{

	}
	
	/// <summary>
	/// Undoes only part of the menu steps: emotions, wet, Putos and bubble effects are not touched
	/// on the way back to play.
	/// </summary>
	protected void SetGameUniversal ()
	{
		this.Run<CharacterEyes>(a => a.SetAnimationState(CharacterEyesState.Auto));
		this.RunChilds<HeadRoller>(a => a.Pause(false));
		this.RunChilds<RandomZigZagFlyHub>(a => a.Enable(true, "selector"));
		this.RunChilds<InteractableObject>(a =>
		{
			if (a is InvokeGameGuiInterface)
			{
				((InvokeGameGuiInterface) a).InvokeGame();
			}
		});
	}
}
