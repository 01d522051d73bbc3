/*
 * One row of the particle table: an effect type paired with a prefab, or a Resources name that is
 * used when the prefab is empty. The Odin groups lay out the three fields side by side.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class EffectData
{
    [HideLabel]
    [HorizontalGroup("Split")]
    [VerticalGroup("Split/Left")]
    public ParticleType m_EffectType;

    [HideLabel]
    [VerticalGroup("Split/Middle")]
    public GameObject m_Prefab;

    [HideLabel]
    [VerticalGroup("Split/Right")]
    public string m_PrefabString;
}
