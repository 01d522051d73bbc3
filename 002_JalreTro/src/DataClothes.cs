/*
 * Holds one outfit's data: its lookup name, a body-texture choice, whether to mirror left limbs,
 * the sprites for each body part and skirt, and a placement for each part. Odin groups every field
 * under a foldout labelled with the outfit's name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Clothes Data", menuName = "Core/Clothes Data", order = 1)]
public class DataClothes : ScriptableObject
{
    /// <summary>
    /// The "$" prefix makes Odin use m_ClothesName's current value as the foldout label.
    /// </summary>
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public string m_ClothesName;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public bool m_UseNarrowBody;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public bool m_MirrorSprites;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public Vector3 m_SkirtPosition;

    /// <summary>
    /// A null breast sprite hides the body skin object.
    /// </summary>
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_BreastSprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_UpperBodySprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_CapeSprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_Arm1Sprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_Arm2Sprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_Arm3Sprite;
    /// <summary>
    /// Relative to "Scaler/Model/" on the skeleton; empty keeps the body sprite's current parent.
    /// </summary>
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public string m_BodyParentPath;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_LowerBodySprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_Leg1Sprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_Leg2Sprite;
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_Leg3Sprite;
    /// <summary>
    /// A null skirt sprite hides the skirt and clears its mesh.
    /// </summary>
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName")]
    public Sprite m_SkirtSprite;

    /// <summary>
    /// Constructor arguments are (NegativeScale, NegativePosition). Body and arm parts start at z
    /// -0.01 and legs at z +0.01. Right arms and legs start with x scale -1.
    /// </summary>
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_BodyUpper = new TransformStruct(false, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_BodyLower = new TransformStruct(false, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_Cape = new TransformStruct(false, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_ArmRight1 = new TransformStruct(true, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_ArmRight2 = new TransformStruct(true, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_ArmRight3 = new TransformStruct(true, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_ArmLeft1 = new TransformStruct(false, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_ArmLeft2 = new TransformStruct(false, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_ArmLeft3 = new TransformStruct(false, true);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_LegRight1 = new TransformStruct(true, false);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_LegRight2 = new TransformStruct(true, false);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_LegRight3 = new TransformStruct(true, false);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_LegLeft1 = new TransformStruct(false, false);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_LegLeft2 = new TransformStruct(false, false);
    [Sirenix.OdinInspector.FoldoutGroup("$m_ClothesName/Transforms")]
    public TransformStruct m_LegLeft3 = new TransformStruct(false, false);
}
