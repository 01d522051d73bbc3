/*
 * Asset that maps a horse name to fitted head, neck and body transforms for clothes. Lookup
 * returns the first entry whose name matches, and writes replace that entry or append a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

[CreateAssetMenu(fileName = "Horse Clothes Data", menuName = "GamePlay/Horse Clothes", order = 1)]
public class DataHorseClothes : DataSnapper
{
    public List<HorseClothesParameters> m_ClothesData;

    public HorseClothesParameters GetParameter(string name)
    {
        // Linear search, so with duplicate names only the first entry is ever returned.
        foreach (var item in m_ClothesData)
        {
            if (item.m_HorseName == name)
            {
                return item;
            }
        }
        // An unknown name gets a fresh default with unit scales, and that default is not stored in
        // the list.
        HorseClothesParameters p = new HorseClothesParameters();
        p.m_HeadTransform = new TransformStruct(false, false);
        p.m_BodyTransform = new TransformStruct(false, false);
        p.m_NeckTransform = new TransformStruct(false, false);
        p.m_HeadTransform.m_Scale = Vector3.one;
        p.m_BodyTransform.m_Scale = Vector3.one;
        p.m_NeckTransform.m_Scale = Vector3.one;
        return p;
    }

    public void SetParameter(HorseClothesParameters prm)
    {
        for (int i = 0; i < m_ClothesData.Count; i++)
        {
            if (m_ClothesData[i].m_HorseName == prm.m_HorseName)
            {
                Debug.Log("set " + prm.m_HorseName);
                m_ClothesData[i] = prm;
                return;
            }
        }
        Debug.Log("add " + prm.m_HorseName);
        m_ClothesData.Add(prm);
    }

    /// <summary>
    /// Captures the three current transforms and upserts them under the given name through
    /// SetParameter.
    /// </summary>
    public void Save(string name,
        Transform head, Transform neck, Transform body)
    {
        HorseClothesParameters p;
        p = new HorseClothesParameters();
        p.m_HorseName = name;
        p.m_HeadTransform = new TransformStruct(head);
        p.m_NeckTransform = new TransformStruct(neck);
        p.m_BodyTransform = new TransformStruct(body);
        SetParameter(p);
    }
}
