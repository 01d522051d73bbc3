/*
 * Asset describing a liquid container: its capacity and type, how it turns while pouring, which
 * container types it may give to or take from, and which drinker types it refuses.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Liquid Container Data", menuName = "GamePlay/Liquid Container", order = 1)]
public class DataLiquidContainer : DataObject
{
    /// <summary>
    /// Capacity; containers count liquid in thousandths of it, so 1.5 holds 1500 units.
    /// </summary>
    [FoldoutGroup("Liquid Container Data")]
    public float m_MaxValue;

    [FoldoutGroup("Liquid Container Data")]
    public LiquidContainerType m_ContainerType;

    // угол, на который разворачивается сосуд, чтобы слить данные , а не в точку (0, -1) как обычно
    [FoldoutGroup("Liquid Container Data")]
    public float m_GroundRotation;

    [FoldoutGroup("Liquid Container Data")]
    public bool m_RotateToTarget;

    [FoldoutGroup("Liquid Container Data")]
    public bool m_FlipToTarget;

    /// <summary>
    /// A pour needs both sides to agree: the giver's m_CanGiveTo must list the taker's type, and
    /// the taker's m_CanTakeFrom must list the giver's type.
    /// </summary>
    [FoldoutGroup("Liquid Container Data")]
    public List<LiquidContainerType> m_CanGiveTo = new List<LiquidContainerType>();

    [FoldoutGroup("Liquid Container Data")]
    public List<LiquidContainerType> m_CanTakeFrom = new List<LiquidContainerType>();

    [FoldoutGroup("Liquid Container Data")]
    public List<LiquidDrinkerType> m_DontDrinkThisTypes = new List<LiquidDrinkerType>();

}
