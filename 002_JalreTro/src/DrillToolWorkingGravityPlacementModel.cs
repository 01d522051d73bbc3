/*
 * Gravity fall for a ridden drill. Construct sets the ground offset to the negated drill
 * displacement while the base setup runs, then restores it. It also straightens the rotation and
 * sets the rider's riding animation. When the fall ends, the model finalizes into "DrillIdle", and
 * every LateUpdate flattens the rider's z.
 */
using UnityEngine;

public class DrillToolWorkingGravityPlacementModel : StandardGravityPlacementModel
{
    public override void Construct()
    {
        
        // The current ground offset is saved and restored at the end of Construct, so the negated
        // displacement is in effect only during base.Construct.
        var offset = m_Parent.GetComponent<ObjectBottom>().GetOffset(ObjectBottomType.Ground);
        // GetOffset mirrors x for a flipped object, so it is mirrored back to the stored centre.
        m_Parent.Run<FlipObjectDragger>(f => { if (f.GetFlip()) offset.x = -offset.x; });
        var drillParent = (DrillBehaviourModel)m_Parent;
        m_Parent.GetComponent<ObjectBottom>().SetOffset(-drillParent.GetDisplacement());
        base.Construct();

        TweenAdaptive.Begin(GetTransform()).LocalRotation(Vector3.zero, 0.15f).Go();

        if(drillParent==null)
        {
            Debug.Log("parent is null");
        }
        if(drillParent.GetCharacter()==null)
        {
            Debug.Log("parent ch is null");
        }
        var prm = (DataSnapperHolderAnimation)drillParent.GetSnapperHolder().Parameters();
        // The first entry of m_StateName is used as the rider's animation, as in the working idle
        // model.
        drillParent.GetCharacter().Run<CharacterAnimator>(a => a.SetMainAnimation(prm.m_StateName[0]));

        m_Parent.GetComponent<ObjectBottom>().SetOffset(offset);

        SetProcessing(true);
    }

    protected override void FallFinished()
    {
        AllTweensFinished();
    }

    protected override void Finalization()
    {
        base.Finalization();
        // After the base finalization, control passes to the "DrillIdle" placement.
        m_Parent.CreatePlacementModel("DrillIdle");
    }

    public override void LateUpdate()
    {
        var drillParent = (DrillBehaviourModel)m_Parent;
        if (drillParent.GetCharacter() != null)
        {
            // Runs after Update every frame and forces the rider's local z back to 0.
            drillParent.GetCharacter().transform.localPosition = GameObjectHelper.SetZ(drillParent.GetCharacter().transform.localPosition, 0.0f); ;
        }
    }

    public override void Destruct()
    {
        base.Destruct();
        SetProcessing(false);
    }
}
