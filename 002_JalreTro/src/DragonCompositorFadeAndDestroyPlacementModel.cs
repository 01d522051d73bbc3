/*
 * Fade-out placement model for template parts. Each fixed step it hides their template material
 * and locks the parent. After 0.5 seconds it destroys the object.
 */
using UnityEngine;

public class DragonCompositorFadeAndDestroyPlacementModel : StandardDynamicPlacementModel
{
	protected float m_Time = 0.5f;

	public override void Construct()
	{
		SetProcessing(true);
	}

	public override void FixedUpdate()
	{
		Run(delegate(ColorDragonTemplatePartMaterial t)
		{
			t.SetVisible(false);
		});
		// The session key includes this instance's hash code, so each fade holds its own lock.
		m_Parent.LockBySession("Destroy_" + GetHashCode());
		m_Time -= Time.deltaTime;
		if (m_Time < 0f)
		{
			AllTweensFinished();
		}
	}

	protected override void AllTweensFinished()
	{
		Finalization();
	}

	protected void Finalization()
	{
		GameObjectHelper.SafeDestroyObject(((Component)GetTransform()).gameObject, false);
	}

	public override void InstantFinalization()
	{
		Finalization();
	}

	public override void Destruct()
	{
		base.Destruct();
		SetProcessing(false);
	}
}
