/*
 * Position for objects that stay put. On Init it records the local position and registers with the
 * ordering once. RefreshByLocalPosition puts that local position back after a parent has moved and
 * pushes the new world position as the game position. ResetState is emptied, so a reset does not
 * unregister the object as the base class would.
 */
using UnityEngine;

public class StaticPosition : PositionBase
{
	protected Vector3 m_LocalPosition;
	protected bool m_Ready;


	protected override void Init()
	{
		base.Init();
		MakeReady();
	}

	protected void MakeReady()
	{
		m_Ready = true;
		m_LocalPosition = transform.localPosition;
		RegisterToOrdering(false);
	}

	public override void ResetState()
	{
	
	}

	//Some static objects decides their position upper scene so need to be refreshed to find their environmental positions.
	public void RefreshByLocalPosition()
	{
		// Registers on demand if Init has not run yet, so the stored local position is set before
		// it is used.
		if (!m_Ready)
		{
			MakeReady();
		}
		transform.localPosition = m_LocalPosition;
		SetGamePosition(transform.position);
	}
}
