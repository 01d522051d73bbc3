/*
 * Handles a part that was dropped without snapping. Construct detaches it and tweens its scale to
 * zero over one second while turning it to m_Rotation. Update sinks it, and the tween's finish
 * callback then destroys it. FixedUpdate locks the parent once this model becomes its current
 * model.
 */
using UnityEngine;

public class CompositorPostDragPlacementModel : StandardStandardPostDragPlacementModel
{
	protected Vector3 m_Position;

	protected Vector3 m_Rotation;

	protected Vector3 m_Scale;

	protected bool m_Locked;

	protected GravityManager.GravityFinalPosition m_GravityResult;

	protected NoArgumentDelegate m_FinishMethod;

	public override void Construct()
	{
		GetTransform().parent = null;
		_ = Vector2.Distance(GetTransform().position, m_Position) / 10f;
		TweenAdaptive.Begin(GetTransform()).Stop().LocalScale(Vector3.zero, 1f)
			.LocalRotation(m_Rotation, 0.15f)
			.FinishMethod(Finalization)
			.Go();
		SetProcessing(s: true);
	}

	public override void FixedUpdate()
	{
		if ((object)m_Parent.GetCurModel() == this && !m_Locked)
		{
			Lock();
		}
	}

	protected virtual void Lock()
	{
		// The session key includes this model's text and hash code, so each instance locks under
		// its own name.
		m_Parent.LockBySession("Gravity_" + this + "_" + GetHashCode());
		m_Locked = true;
	}

	public override void Update()
	{
		// Falls 5 world units per second; a 0.02 s frame moves it 0.1 units down.
		GetTransform().position += new Vector3(0f, (0f - Time.deltaTime) * 5f);
	}

	protected virtual void Finalization()
	{
		GameObjectHelper.SafeDestroyObject(((Component)GetTransform()).gameObject);
	}

	public override void InstantFinalization()
	{
		Finalization();
	}

	public override void Destruct()
	{
		base.Destruct();
		SetProcessing(s: false);
	}
}
