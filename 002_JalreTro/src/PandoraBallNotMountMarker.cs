/// <summary>
/// Tag: a character trigger whose parent object sits under this marker cannot mount the ball.
/// </summary>
public class PandoraBallNotMountMarker : PandoraBallMarker
{
}
