/// <summary>
/// Identifier strings for the rock band, prefixed RB_: six looping parts plus numbered single hits
/// for keys, kick, ride, snare, bongos and tam. Bongo keys carry two numbers, as in RB_Bongo2_1,
/// and each combination is its own entry.
/// </summary>
public static class RockBand
{
    /// <summary>
    /// The loop values read RB_Music... rather than the Loop... field names, and the lookup matches
    /// the value, so entries must carry RB_MusicBass and the rest in that form.
    /// </summary>
    public static readonly string LoopBass = "RB_MusicBass";
    public static readonly string LoopBongos = "RB_MusicBongos";
    public static readonly string LoopDrums = "RB_MusicDrums";
    public static readonly string LoopGuitar1 = "RB_MusicGuitar1";
    public static readonly string LoopGuitar2 = "RB_MusicGuitar2";
    public static readonly string LoopKeys = "RB_MusicKeys";
    public static readonly string Key1 = "RB_Keys1";
    public static readonly string Key2 = "RB_Keys2";
    public static readonly string Key3 = "RB_Keys3";
    public static readonly string Kick1 = "RB_Kick1";
    public static readonly string Kick2 = "RB_Kick2";
    public static readonly string Ride1 = "RB_Ride1";
    public static readonly string Ride2 = "RB_Ride2";
    public static readonly string Snare1 = "RB_Snare1";
    public static readonly string Snare2 = "RB_Snare2";
    public static readonly string Snare3 = "RB_Snare3";
    public static readonly string Bongo1_1 = "RB_Bongo1_1";
    public static readonly string Bongo1_2 = "RB_Bongo1_2";
    public static readonly string Bongo2_1 = "RB_Bongo2_1";
    public static readonly string Bongo2_2 = "RB_Bongo2_2";
    public static readonly string Bongo3_1 = "RB_Bongo3_1";
    public static readonly string Bongo3_2 = "RB_Bongo3_2";
    public static readonly string Tam_1 = "RB_Tam_1";
    public static readonly string Tam_2 = "RB_Tam_2";
}
