/*
 * Serialized radius and two end objects for a capsule; Init only writes a log message, so no body
 * is built here.
 */
using UnityEngine;

public class UniversalPhysicsCapsule : UniversalPhysicsBody
{
	public UniversalPhysicsCapsule()
	{
	}

	protected override void Init()
	{
        Debug.Log("universal???");
	}

	protected void CreateBody(PhysicsBodyType type)
	{
	}

	[SerializeField]
	protected float m_Radius;
	[SerializeField]
	protected GameObject m_AObject;
	[SerializeField]
	protected GameObject m_BObject;
}
