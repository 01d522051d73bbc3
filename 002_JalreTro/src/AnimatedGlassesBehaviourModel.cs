/*
 * Shows the animated glasses only while the placement model type is InputDown, MountSnap or
 * IdleAfterMount, and shows the static glasses otherwise. The choice is made again before each new
 * placement model and after load, using the current type.
 */
using UnityEngine;

public class AnimatedGlassesBehaviourModel : StandardDynamicBehaviourModel
{
    [SerializeField]
    protected Transform m_AnimationTransform;


    [SerializeField]
    protected Transform m_NoAnimationTransform;


    public override PlacementModelBase CreatePlacementModel(string type = "", string session = "", PlacementModelBaseParams parameters = null)
    {
        GlassesOpenCalc(type);

        return base.CreatePlacementModel(type, session, parameters);
    }

    protected void GlassesOpenCalc(string type)
    {
        bool b = type == "InputDown" || type == "MountSnap" || type == "IdleAfterMount";

        m_AnimationTransform.gameObject.SetActive(b);
        m_NoAnimationTransform.gameObject.SetActive(!b);
    }

    public override void PostLoad()
    {
        base.PostLoad();

        GlassesOpenCalc(GetCurModelType());
    }
}
