/*
 * Behaviour model for movable objects. It starts from a static table of standard placement models
 * shared by all instances and copies that table on the first Add. Subclasses can then change keys
 * without altering the shared table.
 */
using System.Collections.Generic;
using UnityEngine;

public class StandardDynamicBehaviourModel : BehaviourModelBase {

    /// <summary>
    /// Shared by every instance until Add copies it; IdlePool and IdleOcean map to the same type.
    /// </summary>
    protected static Dictionary<string, System.Type> m_DefaultDynamicModels = new Dictionary<string, System.Type> {
        { "InputDown", typeof(StandardDraggingPlacementModel) },
        { "PostDrag", typeof(StandardGravityPlacementModel) },
        { "MountSnap", typeof(StandardMountSnapPlacementModel) },
        { "Snap", typeof(StandardSnapPlacementModel) },
        { "SnapJumpIn", typeof(StandardSnapJumpyInPlacementModel) },
        { "UnMountForced", typeof(StandardForcedUnmountPlacementModel) },
        { "ShrinkDestroy", typeof(StandardMoveShrinkDestroyPlacementModel) },
        { "IdleGround", typeof(StandardIdlePlacementModel) },
        { "IdlePool", typeof(StandardIdleOceanPlacementModel) },
        { "IdleOcean", typeof(StandardIdleOceanPlacementModel) },
        { "IdleClouds", typeof(StandardIdleCloudsPlacementModel) }
    };
    public StandardDynamicBehaviourModel() {
        m_Creators = m_DefaultDynamicModels;
    }
    public override void Add(string key, System.Type t, PlacementModelBaseParams prm = null) {
        // Reference equality detects the shared table; for example, the Leviathan model's first
        // Add copies all eleven entries and then replaces PostDrag.
        if (m_Creators == m_DefaultDynamicModels)
            m_Creators = new Dictionary<string, System.Type>(m_DefaultDynamicModels);
        base.Add(key, t, prm);
    }
}
