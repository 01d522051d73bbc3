/*
 * While an object is dragged, each DynamicSimulationEntity keeps a broadphase simulation zone at
 * the pointer and keeps collision tracking on the object's bodies of one source type against one
 * target type. DynamicObject registers itself with the dynamic objects registrator from Awake
 * until it is destroyed. It drives four such entities through ActionDown, ActionStay and ActionUp,
 * in that order. On release it also collects the interaction blocks under its ground point and the
 * static interaction bodies near the pointer. For each static body found, both sides are notified.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicSimulationEntity
{
	protected float m_Range;
	protected PhysicsBodyType m_Targets;
	protected PhysicsBodyType m_Source;
	/// <summary>
	/// This is non-null only between a Create that found source bodies and the next Clear; Update
	/// and Stop check it.
	/// </summary>
	protected PhysicsSimulationZone m_SimulationZone;

	public DynamicSimulationEntity(PhysicsBodyType targets, PhysicsBodyType source, float range)
	{
		m_Targets = targets;
		m_Source = source;
		m_Range = range;
	}

	public void Create(Vector2 mousePosition, Transform parent)
	{
		// The zone always has a radius of 2 and filters for the target type.
		m_SimulationZone = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(mousePosition, 2f, m_Targets));

		var count = 0;
		parent.StaticRunChilds<PhysicsBody>(b => 
		{
			if(b.GetBodyType() == m_Source)
			{
				b.StartCollisionTracking(m_Targets);
				count++;
			}
		});

		// If there are no source bodies, the zone is removed at once, so Update and Stop skip this
		// entity.
		if(count == 0)
			Clear();
	}

	public void Clear()
	{
		// Clear can be called repeatedly. It tolerates the broadphase already being gone during
		// teardown and drops the reference either way.
		if(m_SimulationZone != null)
		{
			if(PhysicsBroadphase.Instance != null)
				PhysicsBroadphase.Instance.RemoveSimulationZone(m_SimulationZone);
			m_SimulationZone = null;
		}
	}

	public void Update(Vector2 mousePosition)
	{
		if(m_SimulationZone != null)
		{
			PhysicsBroadphase.Instance.RemoveSimulationZone(m_SimulationZone);
			m_SimulationZone.SetPosition(mousePosition);
			PhysicsBroadphase.Instance.AddSimulationZone(m_SimulationZone);
		}
	}

	public void Stop(Vector2 mousePosition, Transform parent)
	{
		// Tracking is stopped only where Create started it, because a zone exists only after
		// source bodies were found.
		if(m_SimulationZone != null)
		{
			Clear();

			parent.StaticRunChilds<PhysicsBody>(b => 
			{
				if(b.GetBodyType() == m_Source)
				{
					b.StopCollisionTracking();
				}
			});
		}
	}
}

public class DynamicObject : ObjectBase
{
	[SerializeField]protected Vector3 m_IdleRotation = Vector3.zero;
	[SerializeField]protected Vector3 m_DragRotation = Vector3.zero;
	/// <summary>
	/// A pick offset of (0, -0.6, 0) is used unless it is changed in the inspector.
	/// </summary>
	[SerializeField] public Vector3 m_PiskOffset = new Vector3(0f, -0.6f, 0f);
	[SerializeField] public float m_MoveSpeed = 30f;
	[SerializeField] public LayerMask m_CollisionMask = -2147450880;
	[SerializeField] protected bool m_UniqueObject;
	[SerializeField] protected bool m_CanRecycle;
	[SerializeField] public bool m_CentriseOnPick;
	/// <summary>
	/// Tracks whether the registrator currently holds this object, which makes Enable and Disable
	/// safe to repeat.
	/// </summary>
	protected bool m_Registered;
	protected List<DynamicSimulationEntity>m_DynamicSimulations = new List<DynamicSimulationEntity>();

	protected override void Awake()
	{
		base.Awake();
		Enable();
		// Each entity pairs a target type with a source type; for example, SharpeningEdge bodies
		// of this object track Sharpener bodies.
		m_DynamicSimulations.Add(new DynamicSimulationEntity(PhysicsBodyType.DynamicInteraction, PhysicsBodyType.DynamicInteraction, 3));
		m_DynamicSimulations.Add(new DynamicSimulationEntity(PhysicsBodyType.Sharpener, PhysicsBodyType.SharpeningEdge, 3));
		m_DynamicSimulations.Add(new DynamicSimulationEntity(PhysicsBodyType.Lawn, PhysicsBodyType.LawnMover, 3));
		m_DynamicSimulations.Add(new DynamicSimulationEntity(PhysicsBodyType.BallCollider, PhysicsBodyType.BallCollider, 3));
	}

	public override void SetId(string id)
	{
		// The object is unregistered under its old name before base.SetId renames it. It is
		// registered again only if it was registered before.
		var registered = m_Registered;
		Disable();
		base.SetId(id);
		if(registered)
			Enable();
	}

	public void Enable()
	{
		// RegisterManager.Instance must already exist when this runs, including from Awake.
		if(!m_Registered)
		{
			(RegisterManager.Instance).GetComponent<DynamicObjectsRegistrator>().Register(this);
			m_Registered = true;
		}
	}

	public void Disable()
	{
		if(m_Registered)
		{
			// The manager may already be gone at teardown, but the flag is cleared anyway.
			if(RegisterManager.Instance != null)
				(RegisterManager.Instance).GetComponent<DynamicObjectsRegistrator>().Unregister(this);
			m_Registered = false;
		}
	}

	protected override void OnDestroy()
	{
		Disable();
		// Removes any zones still open, so none outlive the object.
		foreach(var i in m_DynamicSimulations)
			i.Clear();
	}

	public Vector3 GetIdleRotation()
	{
		return m_IdleRotation;
	}

	public Vector3 GetDragRotation()
	{
		return m_DragRotation;
	}

	public int GetMask()
	{
		return (int)m_CollisionMask;
	}

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		// Each entity opens its zone at the press point and starts tracking on matching child
		// bodies.
		foreach(var i in m_DynamicSimulations)
			i.Create(mousePosition, transform);
	}

	public override void ActionStay(Vector3 mousePosition)
	{
		base.ActionStay(mousePosition);

		foreach(var i in m_DynamicSimulations)
			i.Update(mousePosition);
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		// Blocks are collected before base.ActionUp runs; static interactions and stopping the
		// entities come after it.
		ActionUpBlocks();
		base.ActionUp(mousePosition);
		ActionUpInteraction(PhysicsBodyType.StaticInteraction, mousePosition, 2.5f);

		foreach(var i in m_DynamicSimulations)
			i.Stop(mousePosition, transform);
	}

	protected void ActionUpBlocks()
	{
		Vector2 position = transform.position;
		// The ground point is the position plus the ObjectBottom ground offset, when there is one:
		// (1, 2) with an offset of (0, -0.5) gives (1, 1.5).
		this.Run<ObjectBottom>(b=>position += (Vector2)b.GetOffset(ObjectBottomType.Ground));

		var sz = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(position, 2f, PhysicsBodyType.InteractionBlock));
		List<PhysicsBody>possibleInteracts = new List<PhysicsBody>();
		// The ray hits are copied out before the temporary zone is removed; that zone exists only
		// for this query.
		possibleInteracts.AddRange(PhysicsBroadphase.Instance.Ray((Vector2)position, PhysicsBodyType.InteractionBlock).ToArray());
		PhysicsBroadphase.Instance.RemoveSimulationZone(sz);

		foreach(var i in possibleInteracts)
			AddInteraction(this, i, null, i.transform.position.z);
	}

	/// <summary>
	/// Only enabled bodies of the given type whose root is this object take part, so bodies owned
	/// by nested objects are skipped. One zone is shared by all matching bodies, created at the
	/// first match and removed at the end.
	/// </summary>
	protected void ActionUpInteraction(PhysicsBodyType type, Vector2 position, float radius)
	{
		var sz = (PhysicsSimulationZone)null;
		this.RunChilds<PhysicsBody>(interactionBody=>
			{
				var root = interactionBody.GetRoot().transform;
				if(interactionBody.IsEnabled() && interactionBody.GetBodyType() == type && root == transform)
				{
					if(sz == null)
						sz = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(position, radius, type));
					
					var possibleInteracts = PhysicsBroadphase.Instance.GetCollisionsList(interactionBody, type);
					if(possibleInteracts.Count > 0)
					{
						// Collisions are handled in ascending Z order; for example, a body at z 1
						// is notified before one at z 3.
						possibleInteracts.Sort((e1, e2) => e1.transform.position.z.CompareTo(e2.transform.position.z));
						
						foreach(var collision in possibleInteracts)
						{
							// Both sides are told: the other object's components receive true, and
							// this object's components receive false.
							collision.GetRoot().transform.StaticRun<InteractableObject>(o=>o.ColliderInteractsOnActionUp(interactionBody, true));
							root.StaticRun<InteractableObject>(o=>o.ColliderInteractsOnActionUp(collision, false));
						}
					}
				}
			});

		if(sz != null)
			PhysicsBroadphase.Instance.RemoveSimulationZone(sz);
	}

	public virtual void ObjectPick()
	{
		// The pick sound comes from the DataDynamicObject parameters.
		SoundManager.Instance.CreateAudio(Parameters().m_PickedSound.m_SoundEnum, 0f, false, transform, true, null);
	}

	public virtual void ObjectDrop()
	{
		SoundManager.Instance.CreateAudio(Parameters().m_DropedSound.m_SoundEnum, 0f, false, transform, true, null);

		// A drop is also forwarded to an AutoDestroyComponent on this object, if there is one.
		this.Run<AutoDestroyComponent>(d=>d.ObjectDrop());
	}

	public Vector3 GetPickOffset()
	{
		return m_PiskOffset;
	}

	public virtual float GetDragSpeed()
	{
		return m_MoveSpeed;
	}

	public bool MustLockPickPosition()
	{
		return m_CentriseOnPick;
	}

	public bool CanRecycle()
	{
		return m_CanRecycle;
	}

	public DataDynamicObject Parameters()
	{
		// Returns this object's parameters converted to DataDynamicObject.
		return GetConvertedParameters<DataDynamicObject>();
	}
}
