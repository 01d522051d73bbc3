/*
 * Dragging for the jelly monster, tied to its particles and verlet system. While it is dragged in
 * the game, particles emit at rate 2. Moving it to the GUI stops both the verlet system and this
 * model's particle request.
 */
using UnityEngine;

/// <summary>
/// Перетаскивание джелли монстра - включает частицы и отключает верлет-систему, пока монстр в GUI
/// </summary>
public class JellyMonsterDraggingPlacementModel : InputCharacterDraggingPlacementModel
{
	public override void Construct()
	{
		base.Construct();
		Run<JellyMonsterParticles>((JellyMonsterParticles e) => e.Active(GetHashCode(), true, 2f));
	}

	public override void MoveToGui()
	{
		base.MoveToGui();
		DynamicVerletSystem.SafeRunForSystem(GetTransform(),  (DynamicVerletSystem s) => s.SetActivity(false));
		Run<JellyMonsterParticles>((JellyMonsterParticles e) => e.Active(GetHashCode(), false));
	}

	public override void MoveToGame()
	{
		base.MoveToGame();
		
		// The verlet system comes back on only in the finish callback, once the tween has run.
		TweenAdaptive.Begin(GetTransform())
			.FinishMethod(AllTweensFinishedScaleOut)
			.Go();
		
		Run<JellyMonsterParticles>((JellyMonsterParticles e) => e.Active(GetHashCode(), true, 2f));
	}

	protected void AllTweensFinishedScaleOut()
	{
		AllTweensFinished();

		DynamicVerletSystem.SafeRunForSystem(GetTransform(), (DynamicVerletSystem s) => s.SetActivity(true));
	}

	public override void Destruct()
	{
		base.Destruct();
		Run<JellyMonsterParticles>((JellyMonsterParticles e) => e.Active(GetHashCode(), false));
	}
}
