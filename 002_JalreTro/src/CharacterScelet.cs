/*
 * Holds references to parts of a character rig: the model root, limb segments, hands, body, coat
 * and skirt sprites, limb root bones and trigger components. Editor buttons fill the references
 * from fixed hierarchy paths and add DepartMarker components to the hand triggers. Awake is
 * overridden as empty, so the base Awake is not run for this component. ResetState only
 * re-activates the skirt.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CharacterScelet : InteractableObject
{
    public Transform m_Model;
    public Transform m_Top;
    /// <summary>
    /// Numbers 1 to 3 go from the joint nearest the body outward, following the nesting of the
    /// paths in AutoFound.
    /// </summary>
    public Transform m_LegR1;
    public Transform m_LegR2;
    public Transform m_LegR3;
    public Transform m_LegL1;
    public Transform m_LegL2;
    public Transform m_LegL3;
    public Transform m_ArmL1;
    public Transform m_ArmL2;
    public Transform m_ArmLHand;
    public Transform m_ArmR1;
    public Transform m_ArmR2;
    public Transform m_ArmRHand;
    public Transform m_BodySkin;
    public Transform m_BodySprite;
    public Transform m_BodySprite2;
    public Transform m_BodyCoatRoot;
    public Transform m_BodyCoat;
    public Transform m_Skirt;
    public Transform m_SkirtBone;
    public Transform m_LegRightSprite1;
    public Transform m_LegRightSprite2;
    public Transform m_LegRightSprite3;
    public Transform m_LegLeftSprite1;
    public Transform m_LegLeftSprite2;
    public Transform m_LegLeftSprite3;
    public Transform m_ArmLeftSprite1;
    public Transform m_ArmLeftSprite2;
    public Transform m_ArmLeftSprite3;
    public Transform m_ArmRightSprite1;
    public Transform m_ArmRightSprite2;
    public Transform m_ArmRightSprite3;

    /// <summary>
    /// Hand triggers, which AutoDeparts tags with DepartMarker names.
    /// </summary>
    public CharacterTriggerHand m_RightTrigger;
    public CharacterTriggerHand m_LeftTrigger;
    public CharacterTrigger m_LeftLegTrigger;
    public CharacterTriggerBody m_BodyTrigger;


    /// <summary>
    /// First joint of each limb, which is the parent of the matching 1 segment and sprite.
    /// </summary>
    public Transform m_LegR1_Bone;
    public Transform m_LegL1_Bone;
    public Transform m_ArmR1_Bone;
    public Transform m_ArmL1_Bone;


    [Button("Temp create")]
    protected void TempCreate()
    {
    }

    [Button("Auto Departs")]
    protected void AutoDeparts()
    {
        // A marker is added only when missing, so pressing the button again adds no duplicates.
        if(m_RightTrigger.GetComponent<DepartMarker>()==null)
        {
            m_RightTrigger.gameObject.AddComponent<DepartMarker>().Name = "RightTrigger";
        }
        if (m_LeftTrigger.GetComponent<DepartMarker>() == null)
        {
            m_LeftTrigger.gameObject.AddComponent<DepartMarker>().Name = "LeftTrigger";
        }
    }

    [Button("Auto Referiences")]
    protected void AutoFound()
    {
        // Paths are relative to this object, and Find returns null for any path that is missing,
        // so a renamed node leaves its field null without any error.
        m_Model = transform.Find("Scaler/Model");
        m_Top = transform.Find("Scaler/Model/TopTransform");
        m_LegR1 = transform.Find("Scaler/Model/Body1/RightLeg1 1/Leg1");
        m_LegR2 = transform.Find("Scaler/Model/Body1/RightLeg1 1/RightLeg2 1/Leg2");
        m_LegR3 = transform.Find("Scaler/Model/Body1/RightLeg1 1/RightLeg2 1/RightLeg3 1/Leg3");
        m_LegL1 = transform.Find("Scaler/Model/Body1/LeftLeg1 1/Leg1");
        m_LegL2 = transform.Find("Scaler/Model/Body1/LeftLeg1 1/LeftLeg2 1/Leg2");
        m_LegL3 = transform.Find("Scaler/Model/Body1/LeftLeg1 1/LeftLeg2 1/LeftLeg3 1/Leg3");
        m_ArmL1 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1/Arm1");
        m_ArmL2 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1/LeftArm2 1/Arm2");
        // Hands sit under an H1 node, while third arm sprites sit under H2.
        m_ArmLHand = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1/LeftArm2 1/LeftArm3 1/H1/Hand");
        m_ArmR1 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1/Arm1");
        m_ArmR2 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1/RightArm2 1/Arm2");
        m_ArmRHand = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1/RightArm2 1/RightArm3 1/H1/Hand");
        m_BodySkin = transform.Find("Scaler/Model/Body0");
        m_BodySprite = transform.Find("Scaler/Model/Body1/BodySprite/BodySpriteRoot/GameObject");
        m_BodySprite2 = transform.Find("Scaler/Model/Body1/BodySprite2");
        m_BodyCoatRoot = transform.Find("Scaler/Model/Body1/Spine1/Spine2/BodyCoat");
        m_BodyCoat = transform.Find("Scaler/Model/Body1/Spine1/Spine2/BodyCoat/BodyCoatSprite");
        m_Skirt = transform.Find("Scaler/Model/Skirt");
        m_SkirtBone = transform.Find("Scaler/Model/Body1/SkirtBody");
        m_LegRightSprite1 = transform.Find("Scaler/Model/Body1/RightLeg1 1/RightSprite1");
        m_LegRightSprite2 = transform.Find("Scaler/Model/Body1/RightLeg1 1/RightLeg2 1/RightSprite2");
        m_LegRightSprite3 = transform.Find("Scaler/Model/Body1/RightLeg1 1/RightLeg2 1/RightLeg3 1/RightSprite3");
        m_LegLeftSprite1 = transform.Find("Scaler/Model/Body1/LeftLeg1 1/LeftSprite1");
        m_LegLeftSprite2 = transform.Find("Scaler/Model/Body1/LeftLeg1 1/LeftLeg2 1/LeftSprite2");
        m_LegLeftSprite3 = transform.Find("Scaler/Model/Body1/LeftLeg1 1/LeftLeg2 1/LeftLeg3 1/LeftSprite3");
        m_ArmLeftSprite1 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1/LeftSprite1");
        m_ArmLeftSprite2 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1/LeftArm2 1/LeftSprite2");
        m_ArmLeftSprite3 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1/LeftArm2 1/LeftArm3 1/H2/LeftSprite3");
        m_ArmRightSprite1 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1/RightSprite1");
        m_ArmRightSprite2 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1/RightArm2 1/RightSprite2");
        m_ArmRightSprite3 = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1/RightArm2 1/RightArm3 1/H2/RightSprite3");
        m_LegR1_Bone = transform.Find("Scaler/Model/Body1/RightLeg1 1");
        m_LegL1_Bone = transform.Find("Scaler/Model/Body1/LeftLeg1 1");
        m_ArmR1_Bone = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/RightArm1 1");
        m_ArmL1_Bone= transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/LeftArm1 1");


    }

    /// <summary>
    /// Empty on purpose, so the base InteractableObject Awake is skipped for this component.
    /// </summary>
    protected override void Awake()
    {
        
    }

    public override void ResetState()
    {
        // The null check lets characters without a skirt reset without error.
        if (m_Skirt != null)
            m_Skirt.gameObject.SetActive(true);
    }

}
