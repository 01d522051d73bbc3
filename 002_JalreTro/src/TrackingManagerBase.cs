/*
 * Runs tracking entities every LateUpdate, dropping and destroying each one whose LateUpdate
 * returns false; Reset destroys and drops them all.
 */
using UnityEngine;
using System.Collections.Generic;


public class TrackingManagerBase : AdvancedMonoBehaviour
{
    public void StartEntity( TrackingManagerEntityBase e)
    {
        m_Entities.Add(e);  
    }

    protected virtual void LateUpdate()
    {
        // Walks backwards so that RemoveAt does not shift entities that have not yet been visited.
        for ( int i = m_Entities.Count - 1; i >=0; i-- )
        {
            if ( m_Entities[i].LateUpdate() == false )
            {
                m_Entities[i].Destroy();
                m_Entities.RemoveAt(i);
            }
        }
    }

    public void Reset()
    {
        foreach ( var e in m_Entities )
        {
            e.Destroy();
        }
        m_Entities.Clear();
    }


    protected List<TrackingManagerEntityBase> m_Entities = new List<TrackingManagerEntityBase>();
}
