/*
 * Drops an object onto the ground point that GravityManager finds below it, then hands the object
 * on to its next placement model. Construct works out the target and can adjust it for a ground
 * sub-layer. It then reparents the object and starts one tween, and that tween's finish callback
 * drives the rest of the sequence. A plain landing runs FallFinished, which turns the object to
 * its idle rotation. A sub-layer landing goes straight to AllTweensFinished, which plays the drop
 * sound, calls Finalization and then runs the layer's effects. FixedUpdate takes a session lock on
 * the parent once this becomes the current model, and Finalization releases that same lock before
 * it creates the next model.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class StandardGravityPlacementModel : StandardStandardPostDragPlacementModel
{
	protected Vector3 m_Position;
	protected Vector3 m_Rotation;
	protected Vector3 m_Scale;
	/// <summary>
	/// Set in FixedUpdate so that the lock and the depth re-registration happen only once per
	/// model.
	/// </summary>
	protected bool m_Locked;

	protected GravityManager.GravityFinalPosition m_GravityResult;

	/// <summary>
	/// FallFinished by default. LayerRelatedChanges swaps it for AllTweensFinished, so a sub-layer
	/// landing skips the extra rotation tween.
	/// </summary>
	protected NoArgumentDelegate m_FinishMethod;

	protected float m_DownTime;


	public override void Construct()
	{
		var dynamicObject = GetTransform().GetComponent<DynamicObject>();
		m_GravityResult = GravityManager.Instance.GetGravityFallPosition(this, dynamicObject.GetMask());

		m_Position = m_GravityResult.Position;
		m_Scale = Vector3.one;
		m_Rotation = GetTransform().localEulerAngles;
		m_FinishMethod = FallFinished;

		LayerRelatedChanges();
		GetTransform().parent = m_GravityResult.Parent;

		var dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
		dynamicPosition.RegisterToOrdering(false);
		// The fall time grows with the 2D distance. For example, 5 units gives 5/10 + 0.15 = 0.65
		// s, and a zero-distance drop still lasts 0.15 s, as long as the scale and rotation
		// tweens.
		m_DownTime = Vector2.Distance(GetTransform().position, m_Position) / 10 + 0.15f;
		TweenAdaptive.Begin(GetTransform()).Stop().Position(m_Position, m_DownTime, dynamicPosition).PositionVelocity(2).LocalScale(m_Scale, 0.15f, true).LocalRotation(m_Rotation, 0.15f).FinishMethod(m_FinishMethod).Go();

		// The tween has already taken the current, possibly layer-adjusted rotation. From here on,
		// m_Rotation holds the idle rotation, which FallFinished and InstantFinalization use.
		m_Rotation = GetTransform().GetComponent<DynamicObject>().GetIdleRotation();


		// Attaches a PlacementUpdate so that FixedUpdate below is called every physics step.
		SetProcessing(true);
	}

	protected virtual void LayerRelatedChanges()
	{
		var layer = m_GravityResult.Collider.GetComponent<GroundSubLayer>();
		if (layer != null)
		{
			var updated = false;
			// Each GroundSubLayerComponent on the parent may adjust the target. If none is found,
			// the static version applies the layer's adjustment instead.
			Run<GroundSubLayerComponent>((GroundSubLayerComponent gslc) =>
			{
				gslc.UpdatePositionRotationScale(layer, ref m_Position, ref m_Rotation, ref m_Scale);
				updated = true;
			});
			if (!updated)
			{
				GroundSubLayerComponent.StaticUpdatePositionRotationScale(layer, ref m_Position, ref m_Rotation, ref m_Scale);
			}
			m_FinishMethod = AllTweensFinished;
		}
	}

	protected virtual void DoEffectsOnLayerIfNeeded()
	{
		var layer = m_GravityResult.Collider.GetComponent<GroundSubLayer>();
		if (layer != null)
		{
			//Fix z-fighting.
			var additional = (Vector3)m_GravityResult.ColliderPosition;
			additional.x = m_GravityResult.Position.x;
			// The effect sits at the collider's height and the landing x, with its z 0.4 below the
			// object's game z.
			additional.z = GetTransform().GetComponent<DynamicPosition>().GetGamePosition().z - 0.4f;
			
			layer.DoEffects(GetTransform(), additional);
		}
	}


	public void SlowDown()
	{
		// Re-tweens to the same target over three times the fall time, for example 0.65 s becomes
		// 1.95 s.
		var moveTime = 3f * m_DownTime;
		DynamicPosition dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
		TweenAdaptive.Begin(GetTransform()).Position(m_Position, moveTime, dynamicPosition).Go();
	}

	protected virtual void CalcNextPlacementModelForLayer(ref string model)
	{
		var layer = m_GravityResult.Collider.GetComponent<GroundSubLayer>();
		if (layer != null)
		{
			GroundSubLayerComponent.StaticCalcNextPlacementModelForLayer(layer, ref model);
		}
	}
	public override void FixedUpdate()
	{
		// Acts only while the parent still reports this model as its current one, and only the
		// first time.
		if (m_Parent.GetCurModel() == (this as PlacementModelBase) && !m_Locked)
		{
			// The key combines the model's string form and its hash, so Finalization can release
			// exactly this lock.
			m_Parent.LockBySession("Gravity_" + this + "_" + GetHashCode().ToString());

			DynamicPosition dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
			// Unregistering first lets the z set below take effect directly on the transform.
			// RegisterToOrdering then copies that position as both the game and the render
			// position.
			dynamicPosition.UnregisterFromOrdering();

			GetTransform().position = GameObjectHelper.SetZ(GetTransform().position, m_Position.z);//Avoid Z-fighting

			dynamicPosition.RegisterToOrdering(false);

			m_Locked = true;
		}
	}

	protected virtual void FallFinished()
	{
		//Only rotation.
		TweenAdaptive.Begin(GetTransform()).Stop().LocalRotation(m_Rotation, 0.15f).FinishMethod(AllTweensFinished).Go();
	}

	protected override void AllTweensFinished()
	{
		var hasSound = false;
		if (m_GravityResult.Collider != null)
		{
			var subLayer = m_GravityResult.Collider.GetComponent<GroundSubLayer>();
			if (subLayer != null)
			{
				hasSound = subLayer.HasSoundEffect();
			}
		}
		// A sub-layer with its own sound replaces the object's generic drop sound.
		if (!hasSound)
		{
			Run<DynamicObject>((DynamicObject c) => { c.ObjectDrop(); });
		}

		Finalization();

		DoEffectsOnLayerIfNeeded();
	}
	protected virtual void Finalization()
	{
		m_Parent.UnLockBySession("Gravity_" + this + "_" + GetHashCode().ToString());

		RunChilds<PhysicsBody>((PhysicsBody c) => { c.Refresh(); });

		// IdleGround is the default next model, and a sub-layer may rename it.
		var modelName = "IdleGround";
		CalcNextPlacementModelForLayer(ref modelName);
		m_Parent.CreatePlacementModel(modelName, string.Empty, new PlacementModelBaseParams());
	}

	public override void InstantFinalization()
	{
		TweenAdaptive.Begin(GetTransform()).Stop();

		//To base first
		DynamicObject d = GetTransform().GetComponent<DynamicObject>();

		DynamicPosition dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
		// Jumps to the end state that the tweens would have reached, then finalizes without
		// waiting for callbacks.
		dynamicPosition.SetGamePosition(m_Position);

		GetTransform().localEulerAngles = m_Rotation;
		GetTransform().localScale = m_Scale;

		Finalization();

		var curModel = m_Parent.GetCurModel();
		// Finalization has just created the next model, so that model is also finished at once,
		// settling the whole chain in one call.
		if (curModel != null)
		{
			curModel.InstantFinalization();
		}
	}

	public override void Destruct()
	{
		base.Destruct();
		var dynamicPosition = m_Parent.GetComponent<DynamicPosition>();
		// Leaves the ordering hub and removes the PlacementUpdate so that no further FixedUpdate
		// calls reach this model.
		dynamicPosition.UnregisterFromOrdering();

		SetProcessing(false);
	}
}
