/*
 * Mounting moves every DepartObject reached from this mount into the character's hands unless
 * CanDepart refuses, and sends them back on unmount or reset. If any one fails to reach its
 * marker, all of them are returned, so the prop is never left half moved. Physics bodies are
 * refreshed after each change.
 */
using UnityEngine;

public class DepartableAM : BodyMount
{
	public override void OnMounted(CharacterTrigger trigger)
	{
		base.OnMounted(trigger);
	}

	protected virtual bool CanDepart(CharacterTrigger ct)
	{
		return true;
	}

	public override void OnMountedSilent(CharacterTrigger ct)
	{
		base.OnMountedSilent(ct);

		if (CanDepart(ct))
		{
			CharacterBase character = ct.GetParentCharacter();
			RunChilds<DepartObject, ObjectBase>(par =>
			{
				par.Move(character.transform, character is GiantCharacter);
			});

			if (!IsAllDeparted())
				DepartBack();
		}

		Run<PhysicsBody>((PhysicsBody b) =>
		{
			b.Refresh();
		});
	}

	protected bool IsAllDeparted()
	{
		bool moved = true;
		bool found = false;
		RunChilds<DepartObject, ObjectBase>((DepartObject par) =>
		{
			found = true;
			moved &= par.IsMoved();
		});

		// False when no DepartObject is found, so a mount with none counts as not departed and
		// subclasses skip their effects.
		return moved && found;
	}

	public override void OnUnMounted(CharacterTrigger ct)
	{
		base.OnUnMounted(ct);
		DepartBack();
		Run<PhysicsBody>((PhysicsBody b) =>
		{
			b.Refresh();
		});

	}

	protected void DepartBack()
	{
		RunChilds<DepartObject, ObjectBase>((DepartObject par) =>
		{
			par.MoveBack();
		});
	}

	public override void ResetState()
	{
		base.ResetState();
		DepartBack();
	}
}
