/// <summary>
/// Identifier strings for the Pandora area's sounds, each value being its field name with the
/// Pandora_ prefix added. They resolve through DataSoundManager.GetCustomSound like the other sets,
/// matched by exact text. The prefix keeps keys such as BushOpen apart from the same-named forest
/// and mountain identifiers.
/// </summary>
public static class PandoraSounds
{
    public static readonly string FireSpit = "Pandora_FireSpit";
    public static readonly string EnigmaKeyNote = "Pandora_EnigmaKeyNote";
    public static readonly string HoleOpen = "Pandora_HoleOpen";
    public static readonly string HoleClose = "Pandora_HoleClose";
    public static readonly string Horn = "Pandora_Horn";
    public static readonly string WaterRun = "Pandora_WaterRun";
    public static readonly string BushOpen = "Pandora_BushOpen";
    public static readonly string BushClose = "Pandora_BushClose";
    /// <summary>
    /// HeadPick and HeadDrop belong to this set, not to PickSounds or DropSounds, and are looked up
    /// under their own Pandora_ keys.
    /// </summary>
    public static readonly string HeadPick = "Pandora_HeadPick";
    public static readonly string HeadDrop = "Pandora_HeadDrop";
    public static readonly string CloudImpact = "Pandora_CloudImpact";
    public static readonly string GlugFuel = "Pandora_GlugFuel";
    /// <summary>
    /// An underscore in a field name carries into the key, as in Pandora_Breathe_Ice, and entries
    /// must reproduce it.
    /// </summary>
    public static readonly string Breathe_Ice = "Pandora_Breathe_Ice";
    public static readonly string Breathe_Lightning = "Pandora_Breathe_Lightning";
    public static readonly string FunnyHorn = "Pandora_FunnyHorn";
    public static readonly string Gong = "Pandora_Gong";
    public static readonly string NumberTable = "Pandora_NumberTable";
    public static readonly string BallBounce = "Pandora_BallBounce";
    public static readonly string Goal = "Pandora_Goal";
    public static readonly string BellRing = "Pandora_BellRing";
    public static readonly string GlassDoors = "Pandora_GlassDoors";
    public static readonly string CoinInsert = "Pandora_CoinInsert";
    public static readonly string Fanfaras = "Pandora_Fanfaras";
    public static readonly string MagicDrawing = "Pandora_MagicDrawing";
    public static readonly string ElectricPhaser = "Pandora_ElectricPhaser";
    /// <summary>
    /// The key follows the field name letter for letter, so an entry must carry Pandora_LightMchine
    /// exactly as written.
    /// </summary>
    public static readonly string LightMchine = "Pandora_LightMchine";
}
