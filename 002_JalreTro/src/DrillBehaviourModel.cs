/*
 * Drill behaviour registry that also exposes the drill's configured pieces. These include the
 * displacement vector, the hand-level and model transforms, the particles and the snapper holder
 * used to find a mounted character.
 */
using UnityEngine;


public class DrillBehaviourModel : StandardDynamicBehaviourModel
{
    [SerializeField]
    protected Vector3 m_Displacement;
    [SerializeField]
    protected Transform m_HandLevelTransform;
    [SerializeField]
    protected SnapperHolder m_Snapper;
    [SerializeField]
    protected Transform m_ModelTransform;
    [SerializeField]
    protected ParticleSystem m_Particles;

    public DrillBehaviourModel() : base()
    {
        // Adds the drill-specific gravity and idle models and replaces "PostDrag", "IdleGround"
        // and "UnMountForced" with drill versions.
        Add("DrillGravity", typeof(DrillToolWorkingGravityPlacementModel));
        Add("DrillIdle", typeof(DrillToolWorkingIdlePlacementModel));
        Add("PostDrag", typeof(DrillToolStandardGravityPlacementModel));
        Add("IdleGround", typeof(DrillToolIdleGroundPlacementModel));
        Add("UnMountForced", typeof(DrillToolUnmountPlacerModel));
    }

    public Vector3 GetDisplacement()
    {
        return m_Displacement;
    }

    public Transform GetHandLevelTransform()
    {
        return m_HandLevelTransform;
    }

    public Transform GetModelTransform()
    {
        return m_ModelTransform;
    }

    public bool IsCharacterSnapped()
    {
        // True when any snapper on the holder currently has something snapped.
        return m_Snapper.GetAnySnappedSnapper() != null;
    }

    public SnapperHolder GetSnapperHolder()
    {
        return m_Snapper;
    }

    public override void PostLoad()
    {
        // After loading, moves the model transform back to its parent's origin.
        m_ModelTransform.localPosition = Vector3.zero;
    }

    public ObjectBase GetCharacter()
    {
        // Returns the parent object of the first snapped snapper, or null when nothing is snapped.
        var sn = m_Snapper.GetAnySnappedSnapper();
        if (sn != null)
        {
            return sn.GetParentObject();
        }

        return null;
    }

    public ParticleSystem GetParticles()
    {
        return m_Particles;
    }
}
