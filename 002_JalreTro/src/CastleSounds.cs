/// <summary>
/// Supplies the fixed identifier strings for the castle area's sounds: general ones at the top and
/// one nested class per floor. GetCustomSound matches them by exact text against the m_SoundEnum of
/// stored CustomSound2 entries, so data must carry the value, not the field name. The C_ prefix,
/// and C_F1_, C_F2_ and C_F3_ for the floors, keep every value distinct from other areas' sets even
/// where field names repeat. The fields are static readonly rather than const, so they can't serve
/// as switch case labels or attribute arguments.
/// </summary>
public static class CastleSounds
{
    /// <summary>
    /// SoundType.IsNull treats only PickSounds.Null as empty, so here "C_Null" is an ordinary key.
    /// Looking it up returns whatever entry carries exactly that text, or null if none does.
    /// </summary>
    public static readonly string Null = "C_Null";
    /// <summary>
    /// Editing any value in this class orphans stored entries whose m_SoundEnum still holds the old
    /// text, and their lookups then return null. Renaming a field leaves stored data untouched.
    /// </summary>
    public static readonly string FireLoop = "C_FireLoop";
    public static readonly string WaterLoop = "C_WaterLoop";
    /// <summary>
    /// WaterSplash and WaterSplashStronger are unrelated keys to the lookup. Neither falls back to
    /// the other, so each needs its own entry to produce a clip.
    /// </summary>
    public static readonly string WaterSplash = "C_WaterSplash";
    public static readonly string Snap = "C_Snap";
    public static readonly string MagicDust = "C_MagicDust";
    public static readonly string GateLoop = "C_GateLoop";
    public static readonly string GateClose = "C_GateClose";
    public static readonly string DoorsOpen = "C_DoorsOpen";
    /// <summary>
    /// Each open/close pair, like DoorsOpen and DoorsClose here, is two independent keys. Supplying
    /// only one leaves the other resolving to null.
    /// </summary>
    public static readonly string DoorsClose = "C_DoorsClose";
    public static readonly string Trash = "C_Trash";
    public static readonly string CurtainsOpen = "C_CurtainsOpen";
    public static readonly string CurtainsClose = "C_CurtainsClose";
    public static readonly string DrawerOpen = "C_DrawerOpen";
    public static readonly string DrawerClose = "C_DrawerClose";
    public static readonly string CandleOn = "C_CandleOn";
    public static readonly string CandleOff = "C_CandleOff";
    public static readonly string TorchOn = "C_TorchOn";
    public static readonly string TorchOff = "C_TorchOff";
    public static readonly string TorchBurn = "C_TorchBurn";
    public static readonly string FireplaceBurn = "C_FireplaceBurn";
    public static readonly string KeyLockSnap = "C_KeyLockSnap";
    public static readonly string ElevatorLoop = "C_ElevatorLoop";
    public static readonly string ElevatorStop = "C_ElevatorStop";
    public static readonly string ElevatorStart = "C_ElevatorStart";
    public static readonly string ClosetScroll = "C_ClosetScroll";
    public static readonly string FireSnapAdditive = "C_FireSnapAdditive";
    public static readonly string WaterSplashStronger = "C_WaterSplashStronger";
    public static readonly string DrinkSound = "C_DrinkSound";
    /// <summary>
    /// Numbered variants are independent keys. GetCustomSound resolves exactly the one asked for,
    /// so all four FishJump entries must exist, or a missing number returns null.
    /// </summary>
    public static readonly string FishJump1 = "C_FishJump1";
    public static readonly string FishJump2 = "C_FishJump2";
    public static readonly string FishJump3 = "C_FishJump3";
    public static readonly string FishJump4 = "C_FishJump4";
    public static readonly string ChestOpen = "C_ChestOpen";
    public static readonly string ChestClose = "C_ChestClose";
    public static readonly string MagicShrink = "C_MagicShrink";
    public static readonly string MagicGrow = "C_MagicGrow";
    
    /// <summary>
    /// Values here carry C_F1_. Nesting only changes how code refers to them, such as
    /// CastleSounds.Floor1.Hen1, and not the key text "C_F1_Hen1".
    /// </summary>
    public static class Floor1
    {
        public static readonly string HenActivate = "C_F1_HenActivate";
        /// <summary>
        /// Hen1 to Hen3 are three separate keys with no shared lookup. Each needs its own entry.
        /// </summary>
        public static readonly string Hen1 = "C_F1_Hen1";
        public static readonly string Hen2 = "C_F1_Hen2";
        public static readonly string Hen3 = "C_F1_Hen3";
        public static readonly string HenEat = "C_F1_HenEat";
        public static readonly string EggHatch = "C_F1_EggHatch";
        public static readonly string SpongeLoop = "C_F1_SpongeLoop";
        public static readonly string SoapLoop = "C_F1_SoapLoop";
        public static readonly string HorseComb = "C_F1_HorseComb";
        public static readonly string WellRoll = "C_F1_WellRoll";
        public static readonly string WellEnd = "C_F1_WellEnd";
        public static readonly string WellSplash = "C_F1_WellSplash";
        public static readonly string MattressSnap = "C_F1_MattressSnap";
        public static readonly string ChainSnap = "C_F1_ChainSnap";
        public static readonly string FenceOpen = "C_F1_FenceOpen";
        public static readonly string FenceClose = "C_F1_FenceClose";
        public static readonly string AnchorDown = "C_F1_AnchorDown";
        public static readonly string AnchorUp = "C_F1_AnchorUp";
        public static readonly string SailDown = "C_F1_SailDown";
        public static readonly string SailUp = "C_F1_SailUp";
        public static readonly string BatFlyOut = "C_F1_BatFlyOut";
        public static readonly string BatBlink = "C_F1_BatBlink";
        public static readonly string SpiderRelease = "C_F1_SpiderRelease";
        public static readonly string PiemensDudele = "C_F1_PiemensDudele";
        /// <summary>
        /// The three Kirtiklis keys differ only by their last digit, and an entry must match the
        /// full value, for example C_F1_Kirtiklis2.
        /// </summary>
        public static readonly string Kirtiklis1 = "C_F1_Kirtiklis1";
        public static readonly string Kirtiklis2 = "C_F1_Kirtiklis2";
        public static readonly string Kirtiklis3 = "C_F1_Kirtiklis3";
    }

    /// <summary>
    /// Floor 2 uses the same scheme with C_F2_. DataSoundManager has an m_CastleF2 list, but
    /// GetCustomSound searches every list, so an entry resolves whichever list holds it.
    /// </summary>
    public static class Floor2
    {
        public static readonly string BakingLoop = "C_F2_BakingLoop";
        public static readonly string KettleWhistle = "C_F2_KettleWhistle";
        public static readonly string BoilingPot = "C_F2_BoilingPot";
        public static readonly string BakeryWhistle = "C_F2_BakeryWhistle";
        public static readonly string BakeryOpen = "C_F2_BakeryOpen";
        public static readonly string BakeryClose = "C_F2_BakeryClose";
        public static readonly string BakeryAction = "C_F2_BakeryAction";
        /// <summary>
        /// SoupPotVocal1 to 3, SamovarasVocal1 and 2, and MouseVocals1 to 4 below are each one key
        /// per number. Adding a number means adding both a field here and a matching entry in the
        /// data asset.
        /// </summary>
        public static readonly string SoupPotVocal1 = "C_F2_SoupPotVocal1";
        public static readonly string SoupPotVocal2 = "C_F2_SoupPotVocal2";
        public static readonly string SoupPotVocal3 = "C_F2_SoupPotVocal3";
        public static readonly string MousePeekOut = "C_F2_MousePeekOut";
        public static readonly string SamovarasVocal1 = "C_F2_SamovarasVocal1";
        public static readonly string SamovarasVocal2 = "C_F2_SamovarasVocal2";
        public static readonly string Dudmaisis = "C_F2_Dudmaisis";
        public static readonly string Fleita = "C_F2_Fleita";
        public static readonly string Ksilofonas = "C_F2_Ksilofonas";
        public static readonly string Liutna1 = "C_F2_Liutna1";
        public static readonly string Liutna2 = "C_F2_Liutna2";
        public static readonly string Skrabalas = "C_F2_Skrabalas";
        public static readonly string Tamburinas = "C_F2_Tamburinas";
        public static readonly string Viola = "C_F2_Viola";
        public static readonly string CobraFlute = "C_F2_CobraFlute";
        public static readonly string OpenFlames = "C_F2_OpenFlames";
        public static readonly string BlowFlames = "C_F2_BlowFlames";
        public static readonly string MouseVocals1 = "C_F2_MouseVocals1";
        public static readonly string MouseVocals2 = "C_F2_MouseVocals2";
        public static readonly string MouseVocals3 = "C_F2_MouseVocals3";
        public static readonly string MouseVocals4 = "C_F2_MouseVocals4";
    }

    /// <summary>
    /// Floor 3 values carry C_F3_. Here CannonSnap is "C_F3_CannonSnap", which differs from
    /// MountainSounds.Floor3.CannonSnap ("M_F3_CannonSnap"), so the two can map to different clips.
    /// </summary>
    public static class Floor3
    {
        public static readonly string FireGust = "C_F3_FireGust";
        public static readonly string FireBlaze = "C_F3_FireBlaze";
        /// <summary>
        /// RockFly1 to 4 and HitGround1 to 4 are eight separate keys. The lookup ties no number in
        /// one group to the same number in the other.
        /// </summary>
        public static readonly string RockFly1 = "C_F3_RockFly1";
        public static readonly string RockFly2 = "C_F3_RockFly2";
        public static readonly string RockFly3 = "C_F3_RockFly3";
        public static readonly string RockFly4 = "C_F3_RockFly4";
        public static readonly string HitGround1 = "C_F3_HitGround1";
        public static readonly string HitGround2 = "C_F3_HitGround2";
        public static readonly string HitGround3 = "C_F3_HitGround3";
        public static readonly string HitGround4 = "C_F3_HitGround4";
        public static readonly string CatapultFire = "C_F3_CatapultFire";
        public static readonly string Dumples = "C_F3_Dumples";
        public static readonly string HammerHit = "C_F3_HammerHit";
        public static readonly string CannonBarrelUp = "C_F3_CannonBarrelUp";
        public static readonly string CannonBarrelDown = "C_F3_CannonBarrelDown";
        public static readonly string CannonWickBurn = "C_F3_CannonWickBurn";
        public static readonly string CannonFire = "C_F3_CannonFire";
        public static readonly string CannonRoll = "C_F3_CannonRoll";
        public static readonly string CannonSnap = "C_F3_CannonSnap";
        public static readonly string SharpeningGuns = "C_F3_SharpeningGuns";
        public static readonly string GlobeSpin = "C_F3_GlobeSpin";
        public static readonly string PianoOpen = "C_F3_PianoOpen";
        public static readonly string PianoClose = "C_F3_PianoClose";
        public static readonly string ShowerLoop = "C_F3_ShowerLoop";
        public static readonly string ToothBrushLoop = "C_F3_ToothBrushLoop";
        public static readonly string Shampoo = "C_F3_Shampoo";
        public static readonly string ToiletFart = "C_F3_ToiletFart";
        public static readonly string ClockTick = "C_F3_ClockTick";
        public static readonly string ClockDingDong = "C_F3_ClockDingDong";
        public static readonly string PerfumeSpray = "C_F3_PerfumeSpray";
        public static readonly string ToiletFlush = "C_F3_ToiletFlush";
        public static readonly string HandleSqueakOpen = "C_F3_HandleSqueakOpen";
        public static readonly string HandleSqueakClose = "C_F3_HandleSqueakClose";
        public static readonly string KalveMetalHeating = "C_F3_KalveMetalHeating";
        /// <summary>
        /// Klavesinas1 and Klavesinas2 resolve independently, and a missing entry for either
        /// returns null without trying the other.
        /// </summary>
        public static readonly string Klavesinas1 = "C_F3_Klavesinas1";
        public static readonly string Klavesinas2 = "C_F3_Klavesinas2";
        public static readonly string TreasureChestSnap = "C_F3_TreasureChestSnap";
        public static readonly string SharpeningMetal = "C_F3_SharpeningMetal";
    }
}
