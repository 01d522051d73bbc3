/*
 * Keeps every object in m_Tops shown while at least one key is held and hides them all when none
 * is. The instance registers itself at construction.
 */
using UnityEngine;

using System.Collections.Generic;

public class TopsManager : AdvancedMonoBehaviour
{
    protected HashSet<string> m_Keys = new HashSet<string>();

    [SerializeField]
    protected GameObject[] m_Tops;

    public static TopsManager Instance;

    public TopsManager()
    {
        InstanceStart( ref Instance );
    }

    private void OnDestroy()
    {
        InstanceStop( ref Instance );
    }

    public void Refresh()
    {
        bool b = m_Keys.Count > 0;

        foreach ( GameObject g in m_Tops )
        {
            g.SetActive( b );
        }
    } 

    /// <summary>
    /// Keys form a set, so calling Set(true, "a") twice and then Set(false, "a") once hides the
    /// tops again.
    /// </summary>
    public void Set( bool e, string key )
    {
        if ( e )
        {
            m_Keys.Add( key );
        }
        else
        {
            m_Keys.Remove( key );
        }
        Refresh();
    }
}
