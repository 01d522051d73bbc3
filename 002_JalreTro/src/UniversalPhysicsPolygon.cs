/*
 * Holds a serialized collider for a polygon; its Init only writes a log message.
 */
using UnityEngine;

public class UniversalPhysicsPolygon : UniversalPhysicsBody
{
	public UniversalPhysicsPolygon()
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
	protected Collider2D m_Collider;
}
