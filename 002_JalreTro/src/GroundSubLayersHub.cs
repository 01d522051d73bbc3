/*
 * Owns an ordered list of ground layers and links each layer back to this hub at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundSubLayersHub : MonoBehaviour {

    [SerializeField] protected List<GroundSubLayer> m_Layers;

    protected void Start()
    {
        foreach (var layer in m_Layers)
        {
            layer.SetHub(this);
        }
    }

    public List<GroundSubLayer> GetPossibleDownTownLayers(GroundSubLayer g)
    {
        // Returns the layers listed after g. For [A, B, C, D] and g = B the result is [C, D]. The
        // result is empty when g is last or absent.
        List<GroundSubLayer> result = new List<GroundSubLayer>();
        bool can = false;
        foreach (var layer in m_Layers)
        {
            if (can)
                result.Add(layer);

            if (layer == g)
                can = true;
        }

        return result;
    }

    public List<GroundSubLayer> GetLayers()
    {
        return m_Layers;
    }
}
