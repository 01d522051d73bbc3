/*
 * Runs the object checks on each prefab under Resources/Prefabs, starting with empty id and name
 * sets.
 */
using UnityEngine;

public class PrefabsObjectsTest : ObjectTest
{
    public override void Do()
    {
        m_Ids.Clear();
        m_Names.Clear();

        foreach ( string path in GetListing( Application.dataPath + "/Resources/Prefabs" ) )
        {
            TestPrefabInResources( path );
        }
    }
}
