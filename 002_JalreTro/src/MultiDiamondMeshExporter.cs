using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Editor tool that recolours every child crystal graphic into six palettes and gives each coloured
/// copy to DiamondMeshExporter.Pack, then destroys the copy. ExportAll, shown as an inspector
/// button, rebuilds the palette and name lists that ExportAllDiamonds indexes side by side. At
/// runtime the static Instance lets GetColor read one shade from each palette.
/// </summary>
public class MultiDiamondMeshExporter : AdvancedMonoBehaviour
{
    public static MultiDiamondMeshExporter Instance;


    public Color32[] m_ColorsPurple;
    public Color32[] m_ColorsGreen;
    public Color32[] m_ColorsYellow;
    public Color32[] m_ColorsRed;
    public Color32[] m_ColorsBlue;
    public Color32[] m_ColorsTurq;

    /// <summary>
    /// Parallel to m_ColorNames, so index i pairs a palette with its name; both lists are filled
    /// only by ExportAll.
    /// </summary>
    List<Color32[]> m_Colors;
    List<string> m_ColorNames;

    protected void Awake()
    {
        InstanceStart(ref Instance);
    }
    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    List<GameObject> m_Diamonds = new List<GameObject>();
    List<GameObject> m_DiamondCopies = new List<GameObject>();

    [Button("ExportAll")]
    public void ExportAll()
    {
        m_Colors = new List<Color32[]>() { m_ColorsPurple, m_ColorsGreen, m_ColorsYellow, m_ColorsRed, m_ColorsBlue, m_ColorsTurq };
        m_ColorNames = new List<string>() { "Purple", "Green", "Yellow", "Red", "Blue", "Turq" };

        // Cleared so that repeated exports don't pile up earlier children or copies.
        m_Diamonds.Clear();
        m_DiamondCopies.Clear();
        ExportAllDiamonds();
    }

    private void ExportAllDiamonds()
    {
        foreach (Transform child in transform)
        {
            m_Diamonds.Add(child.gameObject);
        }

        Debug.Log("MAIN DIAMONDS COUNT: " + m_Diamonds.Count);

        for (int i = 0; i < m_ColorNames.Count; ++i)
        {
            foreach (GameObject d in m_Diamonds)
            {
                // Each child must have parts named p1 to p6, and each palette needs at least six
                // entries: part pj takes palette entry j-1.
                for (int j = 1; j <= 6; j++)
                {
                    d.transform.Find("p" + j).GetComponent<SVGImporter.SVGRenderer>().color = m_Colors[i][j - 1];
                }
                // The copy is also parented under this object, but the child list was taken
                // beforehand, so copies are never recoloured as sources.
                GameObject copy = Instantiate(d, gameObject.transform);
                copy.name = d.name;
                m_DiamondCopies.Add(copy);
            }

            // Walks backwards so that RemoveAt(j) doesn't shift entries not yet visited.
            for (int j = m_DiamondCopies.Count - 1; j >= 0; --j)
            {
                m_DiamondCopies[j].AddComponent<DiamondMeshExporter>().Pack(m_ColorNames[i]);
                // The copy is destroyed straight after Pack, so once each colour is done only the
                // original children remain.
                DestroyImmediate(m_DiamondCopies[j]);

                m_DiamondCopies.RemoveAt(j);
            }

            Debug.Log("Created " + m_ColorNames[i] + " assets!");
        }

        Debug.Log("Done creating assets");
    }

    public Color GetColor(Diamond.DiamondColors c)
    {
        Color res = Color.white;
        // Always reads entry 1, the second shade of the palette; a colour not listed returns
        // white.
        int type = 1;
        switch (c)
        {
            case Diamond.DiamondColors.Purple: res = m_ColorsPurple[type]; break;
            case Diamond.DiamondColors.Blue: res = m_ColorsBlue[type]; break;
            case Diamond.DiamondColors.Green: res = m_ColorsGreen[type]; break;
            case Diamond.DiamondColors.Red: res = m_ColorsRed[type]; break;
            case Diamond.DiamondColors.Turq: res = m_ColorsTurq[type]; break;
            case Diamond.DiamondColors.Yellow: res = m_ColorsYellow[type]; break;
        }
        return res;
    }
}
