/*
 * Per-holder snap settings. These are the effect, the snap sound (defaulting to
 * CastleSounds.Snap), and lists of tags and names. The lists presumably filter which snappers fit.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Snapper Holder Data", menuName = "GamePlay/Snappers/Snapper Holder", order = 1)]
public class DataSnapperHolder : DataObject
{
    [FoldoutGroup("Snapper Holder Data")] public ParticleType m_Effect;
    [FoldoutGroup("Snapper Holder Data")] public SoundType m_SnapSound = new SoundType(CastleSounds.Snap);
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    [FoldoutGroup("Snapper Holder Data")] public List<string> m_SnapTags = new List<string>();
    [FoldoutGroup("Snapper Holder Data")] public List<string> m_SnapNames = new List<string>();
}
