/*
 * Calls one dragon to stand at a random point of the stand places, turning it to face m_Direction
 * on arrival unless that is Any.
 */
using UnityEngine;

public class ColorDragonStandCall : DirectCall
{
	[SerializeField] protected PhysicsBody[] m_StandPlaces;
	[SerializeField] protected HorseSnapDirection m_Direction = default; 

	public override void ResolveCall (BehaviourModelBase model)
	{
		if (m_Direction != HorseSnapDirection.Any)
		{
			model.Run<FlipObjectDragger>(d => d.SetFlip(m_Direction == HorseSnapDirection.Right));
		}
		
		model.CreatePlacementModel("Stand", string.Empty);
	}

	public override void FlyerStart (CallBaseParameters prm)
	{
		// The flip is set only briefly, to measure the ground offset in the final facing; the old
		// flip is restored right after, so the dragon keeps its facing while flying.
		bool flip = false;
		
		if (m_Direction != HorseSnapDirection.Any)
		{
			prm.Model.Run<FlipObjectDragger>(d =>
			{
				flip = d.GetFlip();
				d.SetFlip(m_Direction == HorseSnapDirection.Right);
			});
		}
		
		var off = prm.Model.GetComponent<ObjectBottom>().GetOffset(ObjectBottomType.Ground);
		
		if (m_Direction != HorseSnapDirection.Any)
		{
			prm.Model.Run<FlipObjectDragger>(d => d.SetFlip(flip));
		}
		
		// The goal is shifted by the bottom offset so the dragon's ground point lands on the
		// chosen place; the cast drops z, and the goal must be reached within 0.1 on each axis.
		prm.Position = prm.Center = GetRandomPosition() - (Vector2)off;
		prm.ResolveDistance = 0.1f * Vector2.one;
	}

	public Vector2 GetRandomPosition ()
	{
		// m_StandPlaces must not be empty, or the modulo divides by zero.
		return m_StandPlaces[Random.Range(0, 10000)%m_StandPlaces.Length].GetRandomPoint();
	}

}
