/*
 * Asset that lists every outfit. The list index is the outfit id used by ClothesManager, and
 * m_Index mirrors those ids beside the list in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "Clothes Manager Data", menuName = "Core/Clothes Manager Data", order = 1)]
public class DataClothesManager : ScriptableObject
{
    [Sirenix.OdinInspector.HorizontalGroup]
    public List<int> m_Index;

    /// <summary>
    /// Rebuilds m_Index as 0 to Count - 1 on every inspector change, so the ids shown stay in step
    /// with the order of m_Clothes.
    /// </summary>
    private void OnValidate()
    {
        m_Index.Clear();
        for (int i = 0; i < m_Clothes.Count; i++)
        {
            m_Index.Add(i);
        }
    }

    [Sirenix.OdinInspector.HorizontalGroup]
    public List<DataClothes> m_Clothes = new List<DataClothes>();
    [Sirenix.OdinInspector.HorizontalGroup]
    public List<GameObject> m_ClothesList = new List<GameObject>();
}
