/*
 * Counts SVGRenderer components in the scene and in stored prefabs, skipping prefabs whose root
 * has a CharacterBase. GetAllComponentsOwn logs a running tally for each prefab that yields
 * renderers.
 */
using UnityEngine;

using System.Collections.Generic;

using SVGImporter;

public class SvgTest : ObjectTestBase
{
    public override void Do(bool fix)
    {

        List<SVGRenderer> comps = GetAllComponentsOwn<SVGRenderer>();
        int a = 0;
        foreach ( SVGRenderer r in comps )
        {

            a++;
        }

        Debug.Log("         ... Svg in dynamic objects test. " + a + " svg renderers found");

    }

    protected List<T> GetAllComponentsOwn<T>() where T : Component
    {
        List<T> components = new List<T>();
        components.AddRange(GameObject.FindObjectsOfType<T>());

        int f = 0;
        int all = 0;

        List<string> prefabs = GetListing(Application.dataPath + "/Resources/Prefabs");
        foreach (string p in prefabs )
        {
            GameObject root = Resources.Load<GameObject>(p);
            if ( root == null )
                continue;
            CharacterBase character = root.GetComponent<CharacterBase>();
            if ( character == null )
            {
                all++;
                bool found = false;
                // The flag is local to each prefab, so it shows whether this prefab added at least
                // one renderer.
                AdvancedMonoBehaviour.StaticRunChilds<T>(root.transform, (T c) => { found = true; components.Add(c); });
                if ( found )
                {
                    f++;
                    // Logs 'f / all', the number of prefabs with renderers against the number of
                    // non-character prefabs seen so far (e.g. '2 / 3'), followed by the prefab
                    // name and the last renderer added.
                    Debug.Log( f + " / " + all + " " + root.name + "                      " + components[components.Count-1].name );
                }            
            }
        }

        return components;
    }
}
