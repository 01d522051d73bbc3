/// <summary>
/// After a drag, switches the parent to "Gravity" when it must fly; otherwise runs the standard
/// gravity fall.
/// </summary>
public class PandoraBallPostDragPlacementModel : StandardGravityPlacementModel
{
    public override void Construct()
    {
        if (((LeviathanInertionBehaviourModel) m_Parent).MustFly()) {
            m_Parent.CreatePlacementModel("Gravity", string.Empty, null);
        }
        else {
            base.Construct();
        }
    }
}
