/*
 * Holds a serialized radius for a circle; its Init only writes a log message.
 */
using UnityEngine;

public class UniversalPhysicsSingleCircle : UniversalPhysicsBody
{
	public UniversalPhysicsSingleCircle()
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
}
