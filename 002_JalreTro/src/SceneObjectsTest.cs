/*
 * Runs the object checks on every ObjectBase in the loaded scene, after clearing the id and name
 * sets and the rename counter, then logs how many objects were tested.
 */
using UnityEngine;


public class SceneObjectsTest : ObjectTest
{
    public override void Do(bool fix)
    {
        base.Do(fix);

        m_Ids.Clear();
        m_Names.Clear();
        m_Count = 0;

        ObjectBase[] objects = GameObject.FindObjectsOfType<ObjectBase>();
        for ( int i = 0; i < objects.Length; i++ )
        {
            TestObject( objects[i] );
        }

        Debug.Log( "         ... Scene objects test. " + objects.Length + " objects in scene tested" );
    }
}
