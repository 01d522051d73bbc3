/// <summary>
/// Behaviour model whose press starts the StandardStaticByPassPlacementModel.
/// </summary>
public class StandardStaticByPassBehaviourModel : StandardStaticBehaviourModel
{
	public StandardStaticByPassBehaviourModel()
	{
		Add("InputDown", typeof(StandardStaticByPassPlacementModel));
	}
}
