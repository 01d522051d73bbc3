/// <summary>
/// Supplies the fixed identifier strings for the forest area's sounds, with shared ones first and
/// nested classes for floors 1 and 2. Most values are prefixed F_ and F_F1_ or F_F2_.
/// GetCustomSound compares them by exact text against stored entries, so for lookups the value
/// matters and the field name does not. Several broom sounds come as Start and Loop pairs, which
/// are two independent keys.
/// </summary>
public static class ForestSounds
{
    public static readonly string BottleOff = "F_BottleOff";
    public static readonly string BottleOn = "F_BottleOn";
    public static readonly string Putos = "F_Putos";
    public static readonly string Bats = "F_Bats";
    public static readonly string BugsCrowd = "F_BugsCrowd";
    /// <summary>
    /// These two values spell "Broom", while the broom keys that follow spell "Brom". An entry must
    /// match whichever spelling its value uses.
    /// </summary>
    public static readonly string Broom_Harley_Start = "F_Broom_Harley_Start";
    public static readonly string Broom_Harley_Loop = "F_Broom_Harley_Loop";
    /// <summary>
    /// Each Start and Loop pair is two lookups. Supplying only a Start entry leaves the Loop key
    /// resolving to null.
    /// </summary>
    public static readonly string Brom_Rocket_Start = "F_Brom_Rocket_Start";
    public static readonly string Brom_Rocket_Loop = "F_Brom_Rocket_Loop";
    public static readonly string GhoustCrowd = "F_GhoustCrowd";
    public static readonly string Brom_Heli_Start = "F_Brom_Heli_Start";
    public static readonly string Brom_Heli_Loop = "F_Brom_Heli_Loop";
    public static readonly string Brom_Magic_Start = "F_Brom_Magic_Start";
    public static readonly string Brom_Magic_Loop = "F_Brom_Magic_Loop";
    public static readonly string Brom_Feder_Start = "F_Brom_Feder_Start";
    public static readonly string Brom_Feder_Loop = "F_Brom_Feder_Loop";
    public static readonly string Brom_Simple_Start = "F_Brom_Simple_Start";
    public static readonly string Brom_Simple_Loop = "F_Brom_Simple_Loop";
    public static readonly string Brom_XMas_Start = "F_Brom_XMas_Start";
    public static readonly string Brom_XMas_Loop = "F_Brom_XMas_Loop";
    /// <summary>
    /// XMas_Gift_Unpack and XMas_Gift_Unpack2 are separate keys, and the second is not a fallback
    /// for the first.
    /// </summary>
    public static readonly string XMas_Gift_Unpack = "F_XMas_Gift_Unpack";
    public static readonly string XMas_Gift_Unpack2 = "F_XMas_Gift_Unpack2";
    /// <summary>
    /// Bug1 to Bug8 resolve one entry each. Requesting a number with no entry returns null rather
    /// than another bug sound.
    /// </summary>
    public static readonly string Bug1 = "F_Bug1";
    public static readonly string Bug2 = "F_Bug2";
    public static readonly string Bug3 = "F_Bug3";
    public static readonly string Bug4 = "F_Bug4";
    public static readonly string Bug5 = "F_Bug5";
    public static readonly string Bug6 = "F_Bug6";
    public static readonly string Bug7 = "F_Bug7";
    public static readonly string Bug8 = "F_Bug8";
    
    /// <summary>
    /// Floor 1 values carry F_F1_.
    /// </summary>
    public static class Floor1
    {
        public static readonly string BushOpen = "F_F1_BushOpen";
        public static readonly string BushClose = "F_F1_BushClose";
        public static readonly string BushLoop = "F_F1_BushLoop";
        public static readonly string BushStop = "F_F1_BushStop";
        public static readonly string HairDryerPickDrop = "F_F1_HairDryerPickDrop";
        public static readonly string HairDryerLoop = "F_F1_HairDryerLoop";
        public static readonly string Boat = "F_F1_Boat";
        public static readonly string BushActionUp = "F_F1_BushActionUp";
        public static readonly string BushActionDown = "F_F1_BushActionDown";
        public static readonly string WaterFallButton = "F_F1_WaterFallButton";
        public static readonly string SkullDown = "F_F1_SkullDown";
        public static readonly string SkullUp = "F_F1_SkullUp";
        public static readonly string LillyOpen = "F_F1_LillyOpen";
        public static readonly string LillyClose = "F_F1_LillyClose";
        /// <summary>
        /// The RockFX keys keep their underscores, for example F_F1_RockFX_Smoke, and an entry must
        /// match that text exactly.
        /// </summary>
        public static readonly string RockFX_Bats = "F_F1_RockFX_Bats";
        public static readonly string RockFX_Smoke = "F_F1_RockFX_Smoke";
        public static readonly string RockFX_Flames = "F_F1_RockFX_Flames";
        public static readonly string RockFX_Lights = "F_F1_RockFX_Lights";
        public static readonly string Flies = "F_F1_Flies";
    }

    /// <summary>
    /// Most floor 2 values carry F_F2_, but the three Magic_Mirror values and GlassMagic below use
    /// other prefixes.
    /// </summary>
    public static class Floor2
    {   
        public static readonly string WormStart = "F_F2_WormStart";
        public static readonly string WormOut = "F_F2_WormOut";
        public static readonly string FatSelect = "F_F2_FatSelect";
        public static readonly string FatDrag = "F_F2_FatDrag";
        public static readonly string FatRelease = "F_F2_FatRelease";
        public static readonly string BedSelect = "F_F2_BedSelect";
        public static readonly string BedRelease = "F_F2_BedRelease";
        public static readonly string SproutRelease = "F_F2_SproutRelease";
        /// <summary>
        /// Both CatToyCar values read F_F2_CarToyCar..., which differs from the field names. Data
        /// entries must carry the value text.
        /// </summary>
        public static readonly string CatToyCarPick = "F_F2_CarToyCarPick";
        public static readonly string ClothesHang = "F_F2_ClothesHang";
        public static readonly string Vulcano = "F_F2_Vulcano";
        public static readonly string CatToyCarDrop = "F_F2_CarToyCarDrop";
        public static readonly string SproutAp1 = "F_F2_SproutAp1";
        public static readonly string SproutAp2 = "F_F2_SproutAp2";
        public static readonly string SproutAp3 = "F_F2_SproutAp3";
        public static readonly string SproutAp4 = "F_F2_SproutAp4";
        public static readonly string GlassHandle = "F_F2_GlassHandle";
        /// <summary>
        /// The value is "F_F2_ConvertionInro", so an entry keyed by the field name's spelling would
        /// not be found.
        /// </summary>
        public static readonly string ConvertionIntro = "F_F2_ConvertionInro";
        public static readonly string ConvertionOutro = "F_F2_ConvertionOutro";
        /// <summary>
        /// These values start with "F2_" rather than "F_F2_", and an entry must use exactly that
        /// form.
        /// </summary>
        public static readonly string Magic_Mirror_In = "F2_Magic_Mirror_In";
        public static readonly string Magic_Mirror_Out = "F2_Magic_Mirror_Out";
        public static readonly string Magic_Mirror_Loop = "F2_Magic_Mirror_Loop";
        /// <summary>
        /// The value carries only the F_ prefix, "F_GlassMagic", although the field sits in Floor2.
        /// </summary>
        public static readonly string GlassMagic = "F_GlassMagic";
        public static readonly string Sprayer = "F_F2_Sprayer";
        public static readonly string ShroomExplode = "F_F2_ShroomExplode";
        public static readonly string ShroomBloon = "F_F2_ShroomBloon";
        public static readonly string ShroomShake = "F_F2_ShroomShake";
        public static readonly string SlimySlush = "F_F2_SlimySlush";
    }
}
