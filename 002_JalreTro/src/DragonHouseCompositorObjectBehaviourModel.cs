/// <summary>
/// Swaps the house versions of the "InputDown" and "PostDrag" placement models into the table; Add
/// copies the shared default table first.
/// </summary>
public class DragonHouseCompositorObjectBehaviourModel : CompositorObjectBehaviourModel
{
	public DragonHouseCompositorObjectBehaviourModel()
	{
		Add("InputDown", typeof(DragonHouseCompositorInputPlacementModel));
		Add("PostDrag", typeof(DragonHouseCompositorPostDragPlacementModel));
	}
}
