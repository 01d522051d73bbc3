/*
 * Shared base for the checks, whose entry points Do and Do(bool) are overridden by subclasses. Its
 * helpers gather what the checks work on: they turn the prefab folder on disk into Resources load
 * paths and collect components from both the loaded scene and every stored prefab.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class ObjectTestBase
{
    public virtual void Do()
    {
    }

    public virtual void Do(bool fix)
    {
    }

    /// <summary>
    /// Replaces each accented letter in the list with its plain Latin letter, e.g. 'š' to 's' and
    /// 'Ž' to 'Z'; all other characters pass through unchanged.
    /// </summary>
    protected string FixName( string t )
    {
        return t.Replace( "ą", "a" ).Replace( "č", "c" ).Replace( "ę", "e" ).Replace( "ė", "e" ).Replace( "į", "i" ).Replace( "š", "s" ).Replace( "ų", "u" ).Replace( "ū", "u" ).Replace( "ž", "z" ).Replace( "Ą", "A" ).Replace( "Č", "C" ).Replace( "Ę", "E" ).Replace( "Ė", "E" ).Replace( "Į", "I" ).Replace( "Š", "S" ).Replace( "Ų", "U" ).Replace( "Ū", "U" ).Replace( "Ž", "Z" );
    }

    protected List<string> GetListing( string sDir )
    {
        List<string> list = new List<string>();
        GetListing( sDir, list );
        return list;
    }

    /// <summary>
    /// Walks depth first, files before subfolders; any exception from the file system silently ends
    /// the walk of that directory and keeps what was already listed.
    /// </summary>
    private void GetListing(string sDir, List<string> list)
    {
        
        try
        {
            foreach (string f in Directory.GetFiles(sDir))
            {
                if (f.EndsWith(".prefab"))
                {
                    // Cuts the full path at the first 'Prefabs' and drops the extension, so
                    // '.../Resources/Prefabs/Items/Box.prefab' gives 'Prefabs/Items/Box', a path
                    // Resources.Load accepts.
                    int pos = f.IndexOf("Prefabs");
                    string path = f.Substring(pos, f.Length - pos);
                    path = path.Replace(".prefab", string.Empty).Replace('\\', '/');
                    list.Add(path);
                }
            }

            foreach (string d in Directory.GetDirectories(sDir))
            {
                GetListing(d, list);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Scene components come first, then every component that StaticRunChilds passes to the
    /// callback for each prefab root under Resources/Prefabs.
    /// </summary>
    protected List<T> GetAllComponents<T>() where T : Component
    {
        List<T> components = new List<T>();
        components.AddRange( GameObject.FindObjectsOfType<T>() );

        List<string> prefabs = GetListing( Application.dataPath + "/Resources/Prefabs" );
        foreach ( string p in prefabs )
        {
            GameObject root = Resources.Load<GameObject>( p );
            if ( root == null )
                continue;
            AdvancedMonoBehaviour.StaticRunChilds<T>( root.transform, (T c ) => { components.Add( c ); } );
        }

        return components;
    }
} 
