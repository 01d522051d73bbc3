/*
 * Lets the dragon's hands act as a snap holder for carried items. A snapped item is placed above
 * the hands, and the hand animator switches to its hold pose while something is held.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorDragonHands : SnapperHolder
{
    [SerializeField]
    protected ColorDragonHandsAnimator       m_Animator;
    
    protected override void Awake()
    {
        // The hands transform is the only snap point, and it is set before base Awake runs.
        m_SnapTransforms = new List<Transform>();            
        m_SnapTransforms.Add( transform );        
        base.Awake();
    }

    public override bool SetPlacementOnSnap( Snapper snapper, Transform parent, bool effect )
    {
        snapper.Run<BehaviourModelBase>( delegate( BehaviourModelBase b )
        {
            ObjectBottom bottom = snapper.GetComponent<ObjectBottom>();
            // The offset is the item's ground offset plus its drawn height plus 0.4, and its
            // negation becomes the item's position relative to the hands.
            Vector3 offset = bottom.GetOffset(ObjectBottomType.Ground) + new Vector3( 0f, bottom.GetDrawnHeight() + 0.4f, 0f );
            Vector3 position = - offset;
            Vector3 rotation = Vector3.zero;
            Vector3 scale = Vector3.one;

            b.Run<BehaviourModelBase>( delegate( BehaviourModelBase c )
            {
                // Unlocking first lets the MountSnap placement model replace the current one; the
                // completion callback does nothing.
                c.UnLockForced() ;
                c.CreatePlacementModel("MountSnap", string.Empty, new StandardMountSnapPlacementModelParams(transform,position,rotation,scale,
                                                                                                         new ActionDelegate(delegate()
                {
                })));
                b.Run<CharacterAnimator>( delegate( CharacterAnimator a )
                {
                    // The held item's CharacterAnimator, if it has one, is switched to Idle.
                    a.SetMainAnimation("Idle");
                });
            } );
        } );
        
        return true;
    }

    protected override void SnapSilent( Snapper snapper )
    {
        base.SnapSilent(snapper);
        m_Animator.LockOnHold(true);
    }

    public override void Release( Snapper snapper )
    {
        base.Release(snapper);
        m_Animator.LockOnHold(false);
    }

    protected void LateUpdate()
    {
        Vector3 e = transform.eulerAngles;
        e.z = 0f;
        // The world tilt is forced back to zero every frame after animation has run; the facing
        // (x and y) stays, so the hands turn with a flipped dragon.
        transform.eulerAngles = e;
    }
}
