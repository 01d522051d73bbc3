/*
 * Holds the dragon's scene references and maps each action name to the placement model class that
 * runs it. Models cast their parent to this type to reach the dragging, snap and processing
 * transforms, the drag limits, the eater, the fruit creator and the animation controller. Loading
 * starts the dragon in IdleGround. Animation key frames are forwarded to the current model only
 * when it derives from the animation base.
 */
using UnityEngine;

public class SnakeDragonDynamicBehaviour : StandardStaticBehaviourModel
{
    /// <summary>
    /// This is the transform that the drag and carry models move to steer the dragon.
    /// </summary>
    [SerializeField]
    protected Transform m_DraggingTransform;

    [SerializeField]
    protected Transform m_ParentizeTransform;

    [SerializeField]
    protected Transform m_ProcessingTransform;

    /// <summary>
    /// The carry models subtract its XY offset from the processing transform when they work out end
    /// positions.
    /// </summary>
    [SerializeField]
    protected Transform m_ParentizeSnapPositionTransform;

    [SerializeField]
    protected MouthEater m_Eater;

    [SerializeField]
    protected ObjectInstanceCreator m_FruitCreator;

    /// <summary>
    /// The centre and radius of the circle that dragging is clamped to.
    /// </summary>
    [SerializeField]
    protected Transform m_CenterTransform;

    [SerializeField]
    protected float m_MaxDistance;

    [SerializeField]
    protected OptiAnimationListController m_Animation;

    /// <summary>
    /// The keys are the names passed to CreatePlacementModel, such as "PostDrag", which the carry
    /// models use, and "Stuck", which releases an object at once.
    /// </summary>
    public SnakeDragonDynamicBehaviour()
    {
        Add("IdleGround", typeof(SnakeDragonIdlePlacementModel));
        Add("InputDown", typeof(SnakeDragonDragPlacementModel));
        Add("PostDrag", typeof(SnakeDragonPostDragPlacementModel));
        Add("Prison", typeof(SnakeDragonPrisonPlacementModel));
        Add("Fire", typeof(SnakeDragonFirePlacementModel));
        Add("SmallTree", typeof(SnakeDragonSmallTreePlacementModel));
        Add("Unmount", typeof(SnakeDragonUnmountPlacementModel));
        Add("Mount", typeof(SnakeDragonMountPlacementModel));
        Add("Stuck", typeof(SnakeDragonStuckPlacementModel));
        Add("FruitGive", typeof(SnakeDragonGiveFruitPlacementModel));
        Add("EatFood", typeof(SnakeDragonEatFoodPlacementModel));
        Add("EarthQuake", typeof(SnakeDragonEarthQuakePlacementModel));
        Add("Screem", typeof(SnakeDragonScreemPlacementModel));
    }

    public OptiAnimationListController GetAnimation()
    {
        return m_Animation;
    }

    public Vector3 GetCenterPosition()
    {
        return m_CenterTransform.position;
    }

    public float GetMaxDistance()
    {
        return m_MaxDistance;
    }

    public Transform GetDraggingTransform()
    {
        return m_DraggingTransform;
    }

    public Transform GetParentizeTransform()
    {
        return m_ParentizeTransform;
    }

    public Transform GetProcessingTransform()
    {
        return m_ProcessingTransform;
    }

    public Transform GetParentizeSnapPositionTransform()
    {
        return m_ParentizeSnapPositionTransform;
    }

    public ObjectInstanceCreator GetFruitCreator()
    {
        return m_FruitCreator;
    }

    public MouthEater GetEater()
    {
        return m_Eater;
    }

    public override void PostLoad()
    {
        CreatePlacementModel("IdleGround", "", null);
    }

    public override void AnimationKeyFrame(string key)
    {
        // Models that do not derive from the animation base ignore key frames.
        var am = m_PlacementModel as SnakeDragonAnimationPlacementModelBase;
        if (am != null)
            am.AnimationKeyFrame(key);
    }
}
