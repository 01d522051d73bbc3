/*
 * Builds an 18-link hanging chain under this transform in one button press. The atoms sit 0.15
 * units apart going down, and the top one is Stable as an anchor. Each later atom is tied to the
 * previous one by a distance constraint, and all transforms are handed to LineRendererOfTransforms
 * for drawing.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreateVerletStick : MonoBehaviour
{
    protected List<GameObject> m_Objects;
    [Button("Create")]
    public void CreateVisualization()
    {
        m_Objects = new List<GameObject>();
        List<Transform> tr = new List<Transform>();
        for (int i = 0; i < 18; ++i)
        {
            GameObject go = new GameObject();
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(0, i * -0.15f, 0);
            var va = go.AddComponent<VerletAtom>();
            va.m_Inertion = 0.85f;
            va.Stable = i == 0;
            go.name = "" + i;
            m_Objects.Add(go);
            tr.Add(go.transform);
            if (i > 0)
            {
                var stick = go.AddComponent<VerletDistanceConstrain>();
                stick.m_TA = tr[i-1];
                stick.m_TB = tr[i];
                stick.m_Tensile = 0.9f;
                // Called after both ends are set, so the rest length is measured here as the world
                // distance between neighbours.
                stick.Awake();
            }
        }
        GetComponent<LineRendererOfTransforms>().m_Points = tr.ToArray();
    }
}
