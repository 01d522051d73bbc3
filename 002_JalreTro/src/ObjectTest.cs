/*
 * Checks game objects for consistency. Each ObjectBase is warned about if its GameObject has more
 * than one ObjectBase component, if it has no id, or if its id or name was already seen; a
 * DynamicObject is also warned about if it has no parameters. The id and name sets persist between
 * calls, so the subclasses clear them before each run. Do(bool) only records whether duplicate
 * names may be renamed.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectTest : ObjectTestBase
{
    protected bool m_Fix;
    protected int m_Count = 0;

    public override void Do(bool fix)
    {
        m_Fix = fix;
    }

    protected HashSet<string> m_Ids = new HashSet<string>();
    protected HashSet<string> m_Names = new HashSet<string>();

    protected void ObjectBaseTest( ObjectBase o )
    {
        if ( o.GetComponents<ObjectBase>().Length > 1 )
        {
            Debug.LogWarning( "Object too many on name = " + o.GetSavePath() + " / " + o.GetId() );
        }

        if ( o.GetId() == string.Empty )
        {
            Debug.LogWarning( "Object name = " + o.GetId() + " has no id" );
        }

        // An empty id is recorded too, so a second object without an id is reported both as
        // missing and as a duplicate.
        if ( m_Ids.Contains( o.GetId() ) )
        {
            Debug.LogWarning( "Object id duplicate id = " + o.GetId() + " id = " + o.GetId() );
        }

        m_Ids.Add( o.GetId() );

        if ( m_Names.Contains( o.name ) )
        {
            Debug.LogWarning( "Object name duplicate name = " + o.GetSavePath() + " / " + o.name);
            // With fixing on, a duplicate name gets one suffix: with m_Count at 0, 'Box' becomes
            // 'Box%00'. A name that already contains '%' is left alone. The renamed name is the
            // one added to m_Names below.
            if ( m_Fix )
            {
                if (o.name.Contains("%") == false)
                {
                    o.name = o.name + "%0" + m_Count;
                }
            }
        }
        m_Names.Add(o.name);
    }

    protected void DynamicObjectTest( DynamicObject o )
    {
        if ( o.Parameters() == null )
        {
            Debug.LogWarning( "Dynamic object name = " + o.GetId() + " has no parameters" );
        }
    }

    protected void TestObject( ObjectBase o )
    {
        ObjectBaseTest( o );

        if ( o is DynamicObject )
        {
            DynamicObjectTest( o as DynamicObject );
        }
    }

    /// <summary>
    /// Takes a Resources path; a prefab that fails to load is only logged, and only a DynamicObject
    /// on the prefab's root is tested.
    /// </summary>
    public void TestPrefabInResources( string path )
    {
        GameObject prefab = Resources.Load<GameObject>( path );

        if ( prefab == null )
        {
            Debug.Log( path + " skipped" );
            return;
        }

        DynamicObject dynamicObject = prefab.GetComponent<DynamicObject>();

        if ( dynamicObject == null )
        {
            Debug.LogWarning( "Prefab name = " + path + " has no dynamic object" );
            return;
        }

        TestObject( dynamicObject );
    }
}
