/*
 * Warns for every Snapper in the scene or stored prefabs whose Parameters() returns null.
 */
using UnityEngine;

public class SnappersTest : ObjectTestBase
{
    public override void Do()
    {
        foreach ( Snapper snapper in GetAllComponents<Snapper>() )
        {
            if ( snapper.Parameters() == null )
            {
                Debug.LogWarning( "Snapper don have parameters name = " + snapper.name );
            }
        }
    }
}
