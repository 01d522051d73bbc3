/*
 * Declares the shared enums, delegate types, interfaces and small serializable structs that the
 * game's scenes use for object states, part kinds, particle ids, physics body categories and
 * callbacks. None of it holds logic or state, so each value means only what the code that switches
 * on it makes it mean. Most enums number their members implicitly from 0 in declaration order. For
 * those, the first member is what an unset field holds, and reordering shifts every later value.
 * ParticleType alone fixes its numbers explicitly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ClosetDoubleDoorsState
{
    Both,
    Left,
    Right,
    None
}

/// <summary>
/// Only scopes a delegate type that takes an untyped object; the struct has no fields, so an
/// instance carries nothing.
/// </summary>
public struct ComponentRunnerDelegate2
{
    public delegate void Run(object c);
}

/// <summary>
/// Keeps a callback and a list of the same element type together, so the callback's parameter type
/// matches the list's items.
/// </summary>
public struct ComponentRunnerDelegate<T>
{
    public Run m_Run;
    /// <summary>
    /// The list is a reference, so every copy of this struct shares it, while reassigning m_Run on
    /// one copy leaves other copies unchanged.
    /// </summary>
    public List<T> m_List;

    public delegate void Run(T c);
}

/// <summary>
/// The state in which the object appears in the SceneEditor tool
/// </summary>
public enum CompositorObjectBehaviourModelState
{
    /// <summary>
    /// None is 0, so an unset field of this type reads as None rather than Drag or Snap.
    /// </summary>
    None,

    Drag, //when drag
    Snap //when mouse up on snap widget
}

//Colors types for CompositorObjects
//see CompositorObjectBehaviourModel.m_ColorContainers list
//add new states (if you want) here.
public enum CompositorObjectColorContainerType
{
    HouseColor,
    HouseRandomizator,
    DragonColor,
    DragonColorAlternate,
    DragonColorAlternate2
}

public enum DragonDomeView
{
    VisualAndPhysics,
    OnlyPhysics,
    Nothing
}

public enum DragonEarsType
{
    Idle,
    Back
}

public enum DragonHouseViewType
{
    Body,
    Window,
    Head,
    Tail,
    Antena,
    Undefined
}

public enum DragonViewType
{
    Body,
    Head,
    Tail,
    Leg,
    Arm,
    Neck,
    Wings,
    Undefined,
    Undefined2,
    Body3,
    Neck3,
    Eyes,
    Gemstone_bottom,
    Insoles,
    Left_eye_lining,
    Right_eye_lining
}

public enum DynamicBrushType
{
    Head,
    Body
}

public enum DynamicObjectBuildResult
{
    Ok,
    Error,
    ObjectNotFoundIsScene
}

/// <summary>
/// The member named Default is not the enum's default value: an unset field or
/// default(ExpressionType) gives Neutral_NoSound, which is 0, while Default is 11.
/// </summary>
public enum ExpressionType
{
    Neutral_NoSound,
    Smile,
    Open,
    Eat,
    Laugh,
    Wow,
    Mad,
    Drink,
    Talk,
    Warcry,
    Pleasure,
    Default,
    Mad_NoSound,
    Fire,
    PositiveDrink,
    SucessWash
}

public enum EyesMarkerType
{
    Left,
    Right,
    SingleEye
}

public enum FarType
{
    Zero,
    Near,
    Far
}

public enum FoodMouthType
{
    Mouth,
    AnimalMouth
}

public enum GameStateAnimationValue
{
    StartInAnimation,
    BackInAnimation,
    StaticOn
}

/// <summary>
/// Members are numbered 0 to 5 in declaration order, so any code comparing them by size, such as
/// Started (3) against PreFinish (4), depends on that order being kept.
/// </summary>
public enum GameStateProcessType
{
    None,
    PreStart,
    PreStartComplete,
    Started,
    PreFinish,
    PreFinishComplete
}

/// <summary>
/// Serializable so Unity can store it inside other serialized objects, as one record of texts per
/// language.
/// </summary>
[Serializable]
public struct GrownUpLanguage
{
    public string Language;
    public string Title;
    public string Content;
    public string Content2;
    public string HowToPlay1;
    public string HowToPlay2;
    public string HowToPlay3;
    public string HowToPlay4;
    public string Footer;

    public string Instructions;
}

public enum HideState
{
    Undefined,
    Normal,
    NoPhysics,
    NoVisual,
    Clear
}

[Serializable]
public struct HorseClothesParameters
{
    public string m_HorseName;
    public TransformStruct m_HeadTransform;
    public TransformStruct m_NeckTransform;
    public TransformStruct m_BodyTransform;
}

/// <summary>
/// Use to filter collision on different side of objects (by IsSideCollision)
/// </summary>
public enum HorseSnapDirection
{
    Any,
    Left,
    Right
}

public interface InvokeGameGuiInterface
{
    void InvokeGui();
    void InvokeGame();
}

public enum LawnMowerState
{
    Idle,
    Pressed,
    PressedLawnMoving
}

public enum LiquidContainerType
{
    Mouth, //for drink palnt or consume soup
    FoodSmallContainer,
    FoodBigContainer,
    FoodSourceContainer, //no need to init
    AnimalMouth //for feeding animals
}

public enum LiquidDrinkerType
{
    Char,
    Animal
}

/// <summary>
/// MinY and MaxY are plain floats with no check here, so keeping MinY at or below MaxY is left to
/// whoever fills in the layers.
/// </summary>
[Serializable]
public struct LiquidLayer
{
    public string name; //just for unity inspector  
    public float MinY; //from 0
    public float MaxY; //end line for layer; add texture only!
}

public enum LoadResult
{
    JsonLoaded,
    JsonNotExist,
    Error
}

public enum LockEffectType
{
    UnlockSucc,
    UnlockUnsucc,
    LockBack
}

public delegate void OptiTwoStateAnimationDelegate(bool on);

public delegate void OptiTwoStateAnimationProcessDelegate(float f);

public enum ObjectBottomType
{
    Ground,
    Body
}

public enum OptimizedSpriteMaterialType
{
    DefaultSprite_Material,
    BodyAndSkirt_Material,
    ClothesTraf2_Material,
    ColorDragon_Material,
    Svg_Material,
    PandoraInterior_Material
}

/// <summary>
/// Each member carries an explicit number, so a stored integer keeps meaning the same particle if
/// members are moved. A new member needs an unused number, 55 being the next after
/// MNT_Gold_Hit_Width, and Null (0) is what an unset field holds.
/// </summary>
public enum ParticleType
{
    Null = 0,
    ClothesWear = 1,
    MagicDust = 2,
    MagicDustRed = 3,
    WaterSplashEffect = 4,
    PackOpen = 5,
    RockShards = 6,
    WaterFlowEffect = 7,
    SparksHit = 8,
    SteamParticle = 9,
    WetParticle = 10,
    SteamForce = 11,
    KalveCreation = 12,
    RockShardsLine = 13,
    Eating = 14,
    MagicEggHatch = 15,
    FoamParticles = 16,
    ResizeToSmall = 17,
    ResizeToBig = 18,
    Notes = 19,

    GUIWaterEffect = 20,

    BatAppearing = 21,

    GausybesRagasBurst = 22,
    FoamParticlesAdditive = 23,

    CharGlowGrow = 24,
    CharGlowShrink = 25,

    MTN_SaltSprinkle = 26,
    MTN_PepperSprinkle = 27,
    MTN_CrystalMine_Yellow = 28,
    MTN_CrystalMine_Blue = 29,
    MTN_CrystalMine_Purple = 30,
    MTN_RockShardsTry = 31,

    MNT_Sculpt_Hit = 32,
    MNT_Gold_Hit = 33,
    MNT_Lawn_Moving = 34,
    MNT_FlowerPotExplode = 35,
    MNT_ArrowChange = 36,
    MNT_Lawn_Rake = 37,
    MNT_CannonSmoke = 38,
    MNT_IceSplit = 39,
    MNT_LavaSplashEffect = 40,

    //fairies
    FRS_MagicLiquid = 41,
    FRS_MagicConvertionIntro = 42,
    FRS_MagicConvertionOutro = 43,
    FRS_WaterSplashEffectWidth = 44,
    FRS_LavaSplashEffectWidth = 45,
    FRS_DirtSplashEffectWidth = 46,
    FRS_WaterSplashForSnap = 47,
    FRS_MagicLiquidRevert = 48,
    FRS_XMasGiftUnpack = 49,

    //dragon particles
    DRG_CloudSplashEffect1_Width = 50,
    DRG_CloudSplashEffect2_Width = 51,
    DRG_CloudSplashEffect3_Width = 52,
    DRG_WaterSplash2_Width = 53,

    //stone particles
    MNT_Gold_Hit_Width = 54,
}

//set up in Editor -> Project Settings -> Disable collision between layers
public enum PhysicsBodyType
{
    //These types ignore each other

    Click, //now, for materials ‘grappling’ and snapper holder are equal
    /// <summary>
    /// Numbered implicitly from Click = 0, so MountHolder is 1, Undefined 17 and BallCollider 18.
    /// Inserting or moving a member shifts every later number and changes what any stored integer
    /// of this type means.
    /// </summary>
    MountHolder, //for materials ‘interaction’ and mount holder are equal
    Mount, //for materials ‘interaction’ and mount are equal
    SnapperHolder, //for materials ‘interaction’ and snapper holder are equal
    Snapper, //for materials ‘interaction’ and snapper are equal
    DynamicInteraction, //for materials ‘interaction’ and dynamic interaction are equal
    StaticInteraction, //for materials ‘interaction’ and static interaction are equal
    Others, //for materials ‘interaction’ and others are equal        
    Animation, //for ‘animation’ is for NOT colliding with ‘interaction’ objects
    Camera,
    Sharpener,
    SharpeningEdge,
    InteractionBlock,
    InteractionBlockInvertDirection,
    Lawn,
    LawnMover,
    CleanHand,
    Undefined,
    BallCollider,
    OutDoor
}

[Serializable]
public struct PhysicsBroadphaseDebugFlags
{
    public PhysicsBodyType Type;
    public bool Enable;
}

public enum PhysicsButtonOrent
{
    Left,
    Right,
    Center
}

/// <summary>
/// Points is null in a default-constructed struct, and copies of the struct share the same array,
/// so changing a point through one copy shows in all of them.
/// </summary>
public struct PolygonConvex
{
    public Vector2[] Points;
}

public enum PutosSpriteType
{
    Putos,
    Hearts,
    DirtLeaves,
    Web,
    Fish,
    Cream,
    Warms,
    Flys,
    None
}

public enum ServerRequestState
{
    Initial,
    Completed,
    Error
}

public enum SproutType
{
    Back,
    Head,
    Tail,
    Ear
}

public enum SubLayerType
{
    Normal,
    Sand,
    Pool,
    Ocean,
    Clouds
}

public delegate void UnlockDelegate();

public delegate void UnlockResultDelegate(LockEffectType l);

public delegate bool UpdateActionDelegate();

/// <summary>
/// Public delegate for VerletDelegate functions
/// </summary>
/// <param name="s">Instance of DynamicVerletSystem on which this function called</param>
public delegate void VerletSystemDelegate(DynamicVerletSystem s);
