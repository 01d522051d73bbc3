/// <summary>
/// Lets the dragon's hands mount another character's body or arms-up mount, and holds the hand
/// animator in its hold pose while mounted.
/// </summary>
public class ColorDragonHandsMount : CharacterTriggerBody
{
    protected ColorDragonHandsAnimator m_Animator;

    /// <summary>
    /// Keeps this transform's scale out of dynamic scaling, moves the parent to the "HandsMount"
    /// marker, and caches the hand animator that the mount calls use.
    /// </summary>
    public void PostCharacterCreate()
    {       
        GetParentObject().Run<DynamicScaler>( delegate(DynamicScaler s )
        {
            s.AddPreservedScale( transform );
        } );

        transform.parent.position = GetParentObject().FindInObjectScope("HandsMount").position;

        GetParentObject().RunChilds<ColorDragonHandsAnimator>( delegate(ColorDragonHandsAnimator a )
        {
            m_Animator = a;
        } );
    }

    public override string GetTriggerTransformName()
    {
        return "MTCenter";
    }

    public override bool CanMount(Mount mount)
    {
        // Only body or arms-up mounts are accepted. ScateboardMount mounts, mounts on this same
        // object, and any time this character is snapped are all refused.
        if ( ( ! (mount is BodyMount )) && (!(mount is ArmsUpMount) ) )
            return false;

        if ( mount is ScateboardMount )
            return false;

        if (mount.GetParentObject() == GetParentObject())
            return false;
        
        if (GetParentCharacter().GetComponent<BehaviourDecisionBase>().Get<SnappedDecisionType>().IsOn())
            return false;
        
        return true;
    }

    public override void MountSilent( Mount mount )
    {
        base.MountSilent(mount);
        m_Animator.LockOnHold(true);
    }

    /// <summary>
    /// Left empty so that the base class's both-hands handling never runs.
    /// </summary>
    protected override void BothHandsDecition( bool e )
    {
    }

    public override void UnMount( Mount mount, bool force = false )
    {
        base.UnMount(mount,force);
        m_Animator.LockOnHold(false);
    }
}
