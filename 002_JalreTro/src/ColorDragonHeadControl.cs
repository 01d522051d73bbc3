/*
 * Lets a touch on the dragon's head steer the head pose and fire. Awake turns off the physics
 * bodies found on the listed parents under a key built from this component's hash code.
 * PostCharacterCreate turns them back on under the same key and then turns off the head collider
 * body. Pressing hands the head pose to control, enables and pushes the fire, and tells the
 * parent's ColorDragonBehaviourModel to be less active on auto. Releasing undoes all of this and
 * stops the parent's hint.
 */
using UnityEngine;

public class ColorDragonHeadControl : InteractableObject
{
	[SerializeField]protected ColorDragonHeadSwitching m_PositionSwitch;
	[SerializeField]protected Transform m_NeckRoot;
	[SerializeField]protected float m_NeckMaxDistance;
	[SerializeField]protected float m_NeckMaxDistanceInvert;
	[SerializeField]protected ColorDragonFire m_Fire;
	[SerializeField]protected Transform[]m_PhysicsBodyParents;
	[SerializeField]protected PhysicsBody m_HeadColliderConpositor;

	protected override void Awake()
	{
		// Only components on each listed parent itself are found, not on its children, and each
		// disable request is tagged with this component's hash code as its key.
		foreach(var parent in m_PhysicsBodyParents)
		foreach(var body in parent.GetComponents<PhysicsBody>())
		body.EnableBy(false, GetHashCode().ToString());

		m_Fire.EnableFire(false);
		m_Fire.SetPushed(false);
	}

	public void PostCharacterCreate()
	{
		foreach(var parent in m_PhysicsBodyParents)
		foreach(var body in parent.GetComponents<PhysicsBody>())
		body.EnableBy(true, GetHashCode().ToString());

		// This runs after the loop, so the head collider stays disabled even when it sits on one
		// of the listed parents.
		m_HeadColliderConpositor.EnableBy(false, GetHashCode().ToString());
	}

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
		m_PositionSwitch.SetControl(true);
		m_Fire.EnableFire(true);
		m_Fire.SetPushed(true);

		SetPlacementModelMoreActive(false);
	}

	protected void SetPlacementModelMoreActive(bool e)
	{
		GetParentObject().Run<ColorDragonBehaviourModel>(m=>
		{
			m.SetMoreActiveOnAuto(e);
		});
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);
		m_PositionSwitch.SetControl(false);
		m_Fire.EnableFire(false);
		m_Fire.SetPushed(false);

		SetPlacementModelMoreActive(true);

		GetParentObject().Run<ColorDragonHint>(h=>
		{
			h.StopHint();
		});
	}

	/// <summary>
	/// The caller supplies the key, so these requests are kept apart from the hash-code key used in
	/// Awake and PostCharacterCreate.
	/// </summary>
	public void EnableHeadControl(bool e, string s)
	{
		foreach(var parent in m_PhysicsBodyParents)
			foreach(var body in parent.GetComponents<PhysicsBody>())
				body.EnableBy(e, s);
	}
}
