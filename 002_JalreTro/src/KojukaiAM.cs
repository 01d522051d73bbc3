/*
 * Stilts depart into the hands of any character except a harpy or a giant, and only then turn on
 * the character's stilt walking. For interactable triggers, unmount turns it off.
 */
using UnityEngine;

public class KojukaiAM : DepartableAM
{
	public override void OnMountedSilent(CharacterTrigger ct)
	{
		base.OnMountedSilent(ct);
		if (ct.IsInteractable() && IsAllDeparted())
		{
			CharacterBase ch = ct.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<WalkingStiltsDecisionType>().SetOn(true);
			});

		}
	}

	protected override bool CanDepart(CharacterTrigger ct)
	{
		CharacterBase c = ct.GetParentCharacter();
		// A harpy or giant still mounts, but the stilts stay in place, so stilt walking never
		// turns on.
		return !(c is CharacterHarpy) && !(c is GiantCharacter);
	}

	public override void OnUnMounted(CharacterTrigger trigger)
	{
		base.OnUnMounted(trigger);
		if (trigger.IsInteractable())
		{
			CharacterBase ch = trigger.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<WalkingStiltsDecisionType>().SetOn(false);
			});
		}
	}
}
