/*
 * House compositor that lines its destination up with the centre's x before starting, then starts
 * the composition there and selects the initial view type.
 */
using UnityEngine;

public class DragonHouseCompositor : ColorCompositor
{
	[SerializeField]
	protected Transform m_CompositionDestination;

	[SerializeField]
	protected DragonHouseViewType m_InitialType;

	protected override void Init()
	{
		SetGuiElementsName("HouseCompositor");
		base.Init();
	}

	public override bool StartCompositor(CompositorCompositionRoot root, Transform cameraPoint)
	{
		// Only x comes from the centre; the destination keeps its own y and z.
		Vector3 centrisePosition = GetCentrisePosition();
		Vector3 position = m_CompositionDestination.transform.position;
		position.x = centrisePosition.x;
		m_CompositionDestination.transform.position = position;
		if (!base.StartCompositor(root, cameraPoint))
		{
			return false;
		}
		m_Composition.StartCompositor(this, m_CompositionDestination);
		// The active type is reset to -1 on every start before m_InitialType is selected.
		m_ActiveType = -1;
		SetActiveType((int)m_InitialType);
		return true;
	}
}
