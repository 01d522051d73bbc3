/// <summary>
/// Grounded idle that redirects to the floating Idle state whenever MustFly holds, and otherwise
/// acts as the standard idle.
/// </summary>
public class LeviathanInertionIdleGroundPlacementModel : StandardIdlePlacementModel
{
    public override void Construct()
    {
        if (((LeviathanInertionBehaviourModel)m_Parent).MustFly())
        {
            m_Parent.CreatePlacementModel("Idle", string.Empty);
        }
        else
        {
            base.Construct();
        }
    }
}
