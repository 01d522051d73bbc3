/// <summary>
/// Tuning values for map birds. The height and distance bounds equal the spans that
/// BirdEntity.GetPosition yields for noise values from 0 to 1.
/// </summary>
public class BirdsSpotConstant
{
    public const float MinHeight = 0.175f;
    public const float MaxHeight = 1.3f;

    public const float MinDistance = 0.2f;
    public const float MaxDistance = 0.65f;

    public const float Scale = 0.095f;
    public const float Speed = 3f;
    public const float Speed2 = 0.35f;
}
