/*
 * Shared bases for placement models. StandardDynamicPlacementModel stops the object's tweens on
 * destruct and offers an AllTweensFinished hook. The post-drag variant also creates a
 * PostDragResolver. StandardPassInputPlacementModel holds a lock keyed to one finger while it
 * forwards drag input to the object's InteractableObject components, and on release it asks for a
 * "PostDrag" model.
 */
using UnityEngine;

public class StandardStandardPostDragPlacementModel : StandardDynamicPlacementModel
{
	public StandardStandardPostDragPlacementModel()
	{
		m_PostDragResolver = new PostDragResolver();
	}
}


//A.K.A StandardPostDragPlacementModelBase.
public class StandardDynamicPlacementModel : PlacementModelBase
{
	public override void Destruct()
	{
		base.Destruct();
		if (GetTransform() != null)
		{
			var t = GetTransform().GetComponent<TweenAdaptive>();
			// Stops any TweenAdaptive still running on the object, so it no longer moves the
			// object once this model is destructed.
			if (t != null) { t.Stop(); }
		}
	}
	
	protected virtual void AllTweensFinished() { }
}

public class StandardPassInputPlacementModel : StandardDynamicPlacementModel
{
	protected Vector2 m_Position;

	public override void Construct()
	{
		// The parameters must be DraggingPlaceModelParams. A null or other type leaves p null, and
		// reading FingerIndex then throws.
		var p = m_Parameters as DraggingPlaceModelParams;
		m_Parent.LockBySession("Drag_Input_" + p.FingerIndex);
	}

	public override void InputActionDown(Vector2 worldPos, int index)
	{
		// Remembers the last input position so that InstantFinalization can release at that point.
		m_Position = worldPos;
		Run<InteractableObject>((InteractableObject c) => { c.ActionDown(worldPos, index); });
	}
	public override void InputActionStay(Vector2 worldPos)
	{
		m_Position = worldPos;
		Run<InteractableObject>((InteractableObject c) => { c.ActionStay(worldPos); });
	}
	public override void InputActionUp(Vector2 worldPos)
	{
		Finalization(worldPos);
	}

	protected void Finalization(Vector2 worldPos)
	{
		var p = m_Parameters as DraggingPlaceModelParams;
		// Unlocks with the same finger key that Construct used. The PostDrag model is then
		// requested before ActionUp is forwarded.
		m_Parent.UnLockBySession("Drag_Input_" + p.FingerIndex);

		Run<BehaviourModelBase>((BehaviourModelBase c) => { c.CreatePlacementModel("PostDrag", string.Empty, null); });

		Run<InteractableObject>((InteractableObject c) => { c.ActionUp(worldPos); });
	}
	
	public override void InstantFinalization()
	{
		Finalization(m_Position);

		var curModel = m_Parent.GetCurModel();
		if (curModel != null)
		{
			curModel.InstantFinalization();
		}
	}
}
