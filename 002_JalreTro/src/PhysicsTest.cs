/*
 * Warns for every PhysicsCapsule in the scene or stored prefabs where GetA() or GetB() returns
 * null.
 */
using UnityEngine;

public class PhysicsTest : ObjectTestBase
{
    public override void Do()
    {
        foreach ( PhysicsCapsule capsule in GetAllComponents<PhysicsCapsule>() )
        {
            if ( capsule.GetA() == null || capsule.GetB() == null )
            {
                Debug.LogWarning( "Physics capsule a or b == null" + capsule.name );
            }
        }
    }
}
