/// <summary>
/// Identifier strings for the map screen's island and ship sounds. Each value repeats its field
/// name exactly.
/// </summary>
public static class MapSounds
{
    public static readonly string Map_IslandIn = "Map_IslandIn";
    public static readonly string Map_IslandOut = "Map_IslandOut";
    public static readonly string Map_ShipSignal = "Map_ShipSignal";
    public static readonly string Map_ShipGoes = "Map_ShipGoes";
}
