/*
 * Warns for each snapper holder in the scene or stored prefabs that has no parameters, an empty
 * snap-transform list, or a null entry in that list. Every check runs for every holder, so one
 * holder can produce several warnings.
 */
using UnityEngine;

public class SnapperHoldersTest : ObjectTestBase
{
    public override void Do()
    {
        
        foreach ( SnapperHolder holder in GetAllComponents<SnapperHolder>() )
        {
            if ( holder.Parameters() == null )
            {
                Debug.LogWarning( "Snapper holder dont have parameters name = " + holder.name );
            }

            var list = holder.GetSnapTransforms();

            if ( list == null || list.Count == 0 )
            {
                Debug.LogWarning( "Snapper holder dont have snap transforms name = " + holder.name );
                continue;
            }

            foreach ( Transform t in list )
            {
                if ( t == null )
                {
                    Debug.LogWarning( "Snapper holder entity is null name = " + holder.name );
                }
            }
        }
    }
}
