/// <summary>
/// Empty tag component derived from PandoraBallMarker; it holds no data or behaviour.
/// </summary>
public class PandoraBallExitMarker : PandoraBallMarker
{
}
