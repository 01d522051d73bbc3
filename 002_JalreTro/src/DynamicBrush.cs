/*
 * Drag tool with a looped sound whose interaction target type is set to HorseBrushEffect in Awake;
 * InteractionTest accepts every object.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicBrush:LoopSoundWhileDraggingWithInteractionTargets
{
    [SerializeField] protected List<DynamicBrushType> m_Affects;
    protected override void Awake()
    {
        SetType(typeof(HorseBrushEffect));
    }
    protected override bool InteractionTest(object o)
    {
        return true;
    }
}
