/// <summary>
/// Класс-поведенческая модель для джелли монстра
/// </summary>
public class JellyMonsterBehaviourModel : JellyBehaviourModel
{
	/// <summary>
	/// Registers placement models by key; "InputDown" uses the jelly-specific dragging model that
	/// manages particles and the verlet system.
	/// </summary>
	public JellyMonsterBehaviourModel()
	{
		// =============== INPUT ==================
		Add("InputDown", typeof(JellyMonsterDraggingPlacementModel), null);
		Add("Selector", typeof(CharacterSelectorPlacementModel), null);
		Add("IdlePool", typeof(StandardIdlePlacementModel), null);
	}
}
