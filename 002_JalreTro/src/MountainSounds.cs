/// <summary>
/// Supplies the fixed identifier strings for the mountain area's sounds, with shared ones first and
/// one nested class per floor, prefixed M_ and M_F1_ to M_F3_. Callers pass the values to
/// DataSoundManager.GetCustomSound, which compares them by exact text against stored entries, so
/// the data asset must hold the same strings. The prefixes keep mountain keys apart from castle,
/// forest and Pandora keys with the same field names, such as CannonSnap or BushOpen. Unlike the
/// pick, drop and castle sets, this class defines no Null value.
/// </summary>
public static class MountainSounds
{
    public static readonly string ButtonPush = "M_ButtonPush";
    public static readonly string ButtonPushAgain = "M_ButtonPushAgain";
    public static readonly string ButtonPop = "M_ButtonPop";
    public static readonly string Lever = "M_Lever";
    public static readonly string KidLockAccept = "M_KidLockAccept";
    public static readonly string KidLockDenied = "M_KidLockDenied";
    public static readonly string Eraser = "M_Eraser";
    /// <summary>
    /// These three values read M_MagicLoop, M_MagicIn and M_MagicOut, without the "Tree" in the
    /// field names. An entry must use the value text to be found.
    /// </summary>
    public static readonly string MagicTreeLoop = "M_MagicLoop";
    public static readonly string MagicTreeIn = "M_MagicIn";
    public static readonly string MagicTreeOut = "M_MagicOut";
    
    /// <summary>
    /// Floor 1 values carry M_F1_. The nested class name affects only how code refers to a field,
    /// not the key.
    /// </summary>
    public static class Floor1
    {
        public static readonly string Laser = "M_F1_Laser";
        public static readonly string DrillEngine = "M_F1_DrillEngine";
        /// <summary>
        /// DrillEngine and DrillEngineIntense, like AsphaltDrill and its Smash and SmashLoop forms
        /// below, are distinct keys. Each resolves only its own entry.
        /// </summary>
        public static readonly string DrillEngineIntense = "M_F1_DrillEngineIntense";
        public static readonly string DrillRocks = "M_F1_DrillRocks";
        public static readonly string DwarfDrillLoop = "M_F1_DwarfDrillLoop";
        public static readonly string DiamondMachineOpen = "M_F1_DiamondMachineOpen";
        public static readonly string DiamondMachineClose = "M_F1_DiamondMachineClose";
        public static readonly string DiamondChange = "M_F1_DiamondChange";
        public static readonly string LabAlchemy = "M_F1_LabAlchemy";
        public static readonly string LabBubbles = "M_F1_LabBubbles";
        public static readonly string AsphaltDrill = "M_F1_AsphaltDrill";
        public static readonly string AsphaltDrillSmash = "M_F1_AsphaltDrillSmash";
        public static readonly string AsphaltDrillSmashLoop = "M_F1_AsphaltDrillSmashLoop";
        public static readonly string CartMove = "M_F1_CartMove";
        /// <summary>
        /// Scales1 and Scales2 are separate keys, and each must exist in the data for its lookup to
        /// return a clip.
        /// </summary>
        public static readonly string Scales1 = "M_F1_Scales1";
        public static readonly string Scales2 = "M_F1_Scales2";
        public static readonly string ElevatorClosedTeeth = "M_F1_ElevatorClosedTeeth";
    }

    /// <summary>
    /// Floor 2 values carry M_F2_. An m_MountainF2 list exists in DataSoundManager, but every list
    /// is searched, so an entry resolves wherever it sits.
    /// </summary>
    public static class Floor2
    {
        public static readonly string BasketElevatorLoop = "M_F2_BasketElevatorLoop";
        /// <summary>
        /// The four CoinSplash keys are independent. GetCustomSound returns the entry for exactly
        /// the number requested, or null.
        /// </summary>
        public static readonly string CoinSplash1 = "M_F2_CoinSplash1";
        public static readonly string CoinSplash2 = "M_F2_CoinSplash2";
        public static readonly string CoinSplash3 = "M_F2_CoinSplash3";
        public static readonly string CoinSplash4 = "M_F2_CoinSplash4";
        public static readonly string DiscoBallOn = "M_F2_DiscoBallOn";
        public static readonly string DiscoBallOff = "M_F2_DiscoBallOff";
        /// <summary>
        /// DiscoBallMusic1 to 3 are separate entries. A missing one returns null rather than
        /// another track.
        /// </summary>
        public static readonly string DiscoBallMusic1 = "M_F2_DiscoBallMusic1";
        public static readonly string DiscoBallMusic2 = "M_F2_DiscoBallMusic2";
        public static readonly string DiscoBallMusic3 = "M_F2_DiscoBallMusic3";
        public static readonly string IceMachineDoorSlide = "M_F2_IceMachineDoorSlide";
        public static readonly string IceMachinePlay = "M_F2_IceMachinePlay";
        public static readonly string IceMachineTake = "M_F2_IceMachineTake";
        public static readonly string LawnMover = "M_F2_LawnMover";
        public static readonly string LawnMoverSlow = "M_F2_LawnMoverSlow";
        public static readonly string DragonFire = "M_F2_DragonFire";
        public static readonly string DragonSleep = "M_F2_DragonSleep";
        public static readonly string WaterPump = "M_F2_WaterPump";
        public static readonly string EarthQuake = "M_F2_EarthQuake";
    }

    /// <summary>
    /// Floor 3 values carry M_F3_.
    /// </summary>
    public static class Floor3
    {
        public static readonly string BallistaStart = "M_F3_BallistaStart";
        public static readonly string BallistaCancel = "M_F3_BallistaCancel";
        public static readonly string BallistaShoot = "M_F3_BallistaShoot";
        public static readonly string BushOpen = "M_F3_BushOpen";
        public static readonly string BushClose = "M_F3_BushClose";
        public static readonly string CloudsMachine = "M_F3_CloudsMachine";
        public static readonly string CloudRain = "M_F3_CloudRain";
        public static readonly string CloudRainbow = "M_F3_CloudRainbow";
        public static readonly string CloudSnow = "M_F3_CloudSnow";
        public static readonly string CloudThunder = "M_F3_CloudThunder";
        public static readonly string CloudWind = "M_F3_CloudWind";
        public static readonly string FrogSlide = "M_F3_FrogSlide";
        public static readonly string FrogSlideClick = "M_F3_FrogSlideClick";
        public static readonly string RockGateSlide = "M_F3_RockGateSlide";
        public static readonly string RockButton = "M_F3_RockButton";
        public static readonly string GlassKnock1 = "M_F3_GlassKnock1";
        public static readonly string GlassKnock2 = "M_F3_GlassKnock2";
        public static readonly string Loom = "M_F3_Loom";
        public static readonly string ArrowPrepare = "M_F3_ArrowPrepare";
        public static readonly string ArrowRelease = "M_F3_ArrowRelease";
        public static readonly string Swings = "M_F3_Swings";
        public static readonly string Trampoline1 = "M_F3_Trampoline1";
        public static readonly string Trampoline2 = "M_F3_Trampoline2";
        public static readonly string MagicTree = "M_F3_MagicTree";
        /// <summary>
        /// "M_F3_CannonSnap" differs from the castle's "C_F3_CannonSnap", so each area can point
        /// this event at its own clip.
        /// </summary>
        public static readonly string CannonSnap = "M_F3_CannonSnap";
    }
}
