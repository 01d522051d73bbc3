/*
 * Floats a dropped object to the position given by GravityManager's levitation query instead of
 * letting it fall. It registers with the ordering as levitating, which the wet and bubble hubs
 * ignore. A single tween moves, rotates and scales the object to idle, and Finalization then
 * refreshes the child physics bodies and switches to IdleGround.
 */
using UnityEngine;


public class LeviathanPostDragPlacementModel : StandardStandardPostDragPlacementModel
{
	protected Vector3 m_Position;

	public override void Construct()
	{
		var dynamicObject = GetTransform().GetComponent<DynamicObject>();

		//Calc position
		var posRes = GravityManager.Instance.GetLeviathationPosition(this,dynamicObject.GetMask());
		m_Position = posRes.Position;
		GetTransform().parent = posRes.Parent;

		//Z-fighting
		GetTransform().position = GameObjectHelper.SetZ(GetTransform().position, m_Position.z);

		var dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
		dynamicPosition.RegisterToOrdering(true);
		// No minimum is added, so the three tweens share a time of distance/10. For example, 3
		// units takes 0.3 s and zero distance takes 0.
		var t = Vector2.Distance(GetTransform().position,m_Position)/10;
		TweenAdaptive.Begin(GetTransform()).Stop().Position(m_Position, t, dynamicPosition).LocalRotation(GetTransform().GetComponent<DynamicObject>().GetIdleRotation(), t).LocalScale(Vector3.one, t, true).FinishMethod(AllTweensFinished).Go();
	}
	protected override void AllTweensFinished()
	{
		Finalization();
	}
	protected virtual void Finalization()
	{
		RunChilds<PhysicsBody>((PhysicsBody c) => { c.Refresh(); });
		
		// Unlike the gravity model, this passes null parameters to the next model.
		m_Parent.CreatePlacementModel("IdleGround", string.Empty, null);
	}

	

	public override void InstantFinalization()
	{
		TweenAdaptive.Begin(GetTransform()).Stop();

		//To base first
		DynamicObject d = GetTransform().GetComponent<DynamicObject>();

		DynamicPosition dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
		dynamicPosition.SetGamePosition(m_Position);

		// Applies the idle rotation and unit scale that the tween was heading for.
		GetTransform().localEulerAngles = d.GetIdleRotation();
		GetTransform().localScale = Vector3.one;

		Finalization();

		var curModel = m_Parent.GetCurModel();
		if (curModel != null)
		{
			curModel.InstantFinalization();
		}
	}

	public override void Destruct()
	{
		base.Destruct();
		var dynamicPosition =m_Parent.GetComponent<DynamicPosition>();
		dynamicPosition.UnregisterFromOrdering();
	}
}
