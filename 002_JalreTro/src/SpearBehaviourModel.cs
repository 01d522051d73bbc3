/// <summary>
/// Gives a spear a single placement model, SpearFly, for its thrown flight.
/// </summary>
public class SpearBehaviourModel : StandardDynamicBehaviourModel
{
    public SpearBehaviourModel()
    {
        Add("SpearFly", typeof(SpearFlyPlacementModel));
    }
}
