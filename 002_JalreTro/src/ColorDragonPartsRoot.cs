/*
 * Places the assembled dragon's attachment points after creation, and moves face and hat
 * accessories between their head mounts and plain objects around saving. PostCharacterCreate
 * copies marker positions found in the object scope onto the hands, character and horse-bed
 * transforms. It also hands the eyes and mouth to their components. The face and hat triggers are
 * looked up once and cached. PreSave unmounts the accessories and parents them under the face and
 * hat transforms, and PostSave mounts whatever those transforms hold back onto the triggers.
 */
using UnityEngine;

public class ColorDragonPartsRoot : InteractableObject
{
    [SerializeField]
    protected Transform     m_CharacterTransform;

    [SerializeField]
    protected Transform     m_HandsTransform;

    [SerializeField]
    protected Transform     m_HatTransform;

    [SerializeField]
    protected Transform     m_FaceTransform;

    [SerializeField] 
    protected Transform     m_HorseBedTransform;

    [SerializeField] 
    protected Transform     m_HorseBedDragonHouseTransform;

    protected CharacterFaceTrigger  m_FaceTrigger;
    protected HatTrigger  m_HatTrigger;


    public void PostCharacterCreate()
    {
        MoveFaceOnHead();

        // "HandsPosition" is the only optional marker; "CharacterPositionMarker",
        // "HorseBedPosition" and "HorseBedPositionDragonHouse" are used without a null check, so
        // they must exist.
        Transform t = FindInObjectScope( "HandsPosition" );
        if (t!=null)
            m_HandsTransform.position = t.position; 

        Transform pm = FindInObjectScope("CharacterPositionMarker");
        m_CharacterTransform.position = pm.position;

        MoveHatToHead();

        Transform eyes = FindInObjectScope("Eyes");
        Run<CharacterEyes>( delegate( CharacterEyes e )
        { 
            e.SetEyes( eyes );
        } );

        t = FindInObjectScope( "HorseBedPosition" );
        // This copies the marker's local position, not its world position.
        m_HorseBedTransform.localPosition = t.localPosition ;

        t = FindInObjectScope("HorseBedPositionDragonHouse");
        // The dragon-house marker is turned from world space into this object's local space before
        // it is applied as a local position.
        Vector3 v = transform.InverseTransformPoint(t.position);
        m_HorseBedDragonHouseTransform.localPosition = v;

        Transform mouth = FindInObjectScope("Mouth");
        RunChilds<ColorDragonEmotions>( delegate( ColorDragonEmotions e )
        {
            e.SetAnimation( mouth.GetComponent<Animation>() );       
        } );
    }

    protected void MoveFaceOnHead()
    {
        // The trigger is cached on first use, and a CharacterFaceTrigger must exist in the object
        // scope for the mount call below.
        if (m_FaceTrigger==null)
            RunChildsObjectScope<CharacterFaceTrigger>( delegate( CharacterFaceTrigger t )
            {
                m_FaceTrigger = t;
            } );
        
        // Every FaceMount under the face transform is mounted straight onto the trigger.
        StaticRunChilds<FaceMount>( m_FaceTransform, delegate( FaceMount h )
        {
            m_FaceTrigger.FastMount(h);
        } );
    }

    protected void MoveFaceToObject()
    {
        // Uses the trigger that MoveFaceOnHead cached, so MoveFaceOnHead must have run first.
        Mount m = m_FaceTrigger.GetMounted();
        if (m!=null)
        {
            m.OnUnMounted(m_FaceTrigger);

            ObjectBase b = m.GetParentObject();
            Transform t = b.transform;
            // The accessory is parented under the face transform with an identity local transform.
            // Its behaviour models are then unlocked and given a fresh default placement model.
            t.parent = m_FaceTransform;
            t.Identity();
            b.Run<BehaviourModelBase>( delegate( BehaviourModelBase bmb )
            {
                bmb.UnLockForced();
                bmb.CreatePlacementModel(string.Empty, string.Empty, null);
            } );    
        }
    }
        
    public override void PreSave()
    {
        // Accessories are detached before saving so that they are stored under the face and hat
        // transforms; PostSave attaches them again.
        MoveFaceToObject();
        MoveHatToObject();
    }

    public override void PostSave()
    {
        MoveFaceOnHead();
        MoveHatToHead();
    }

    protected void MoveHatToObject()
    {
        Mount m = m_HatTrigger.GetMounted();
        if (m!=null)
        {
            m.OnUnMounted(m_HatTrigger);

            ObjectBase b = m.GetParentObject();
            Transform t = b.transform;
            t.parent = m_HatTransform;
            t.Identity();
            b.Run<BehaviourModelBase>( delegate( BehaviourModelBase bmb )
            {
                bmb.UnLockForced();
                bmb.CreatePlacementModel(string.Empty, string.Empty, null);
            } );    
        }
    }

    protected void MoveHatToHead()
    {
        if (m_HatTrigger==null)
            RunChildsObjectScope<HatTrigger>( delegate( HatTrigger t )
            {
                m_HatTrigger = t;
            } );
        
        StaticRunChilds<HatMount>( m_HatTransform, delegate( HatMount h )
        {
            m_HatTrigger.FastMount(h);
        } );
    }
}
