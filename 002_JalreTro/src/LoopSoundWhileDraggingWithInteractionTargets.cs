/*
 * Turns a dragged tool's contacts into timed targets and keeps its loop sound on while any target
 * is touched. A body that enters during a press maps to each m_Type object under its root. Drag
 * drains each target's time by the distance moved. Subclasses react through the Interaction hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoopSoundWhileDraggingWithInteractionTargets : LoopSoundWhileDragging
{
	protected Type m_Type;

	public void SetType(Type type)
	{
		m_Type = type;
	}

	public override void ColliderEnters(PhysicsBody p)
	{
		// Each new target gets 7 units of drag distance. At 0.5 units per drag step, that lasts 14
		// steps.
		ColliderEntersBase(p, 7f);
	}

	public override void ColliderExits(PhysicsBody p)
	{
		ColliderExitsBase(p);
	}

	protected void ColliderEntersBase(PhysicsBody p, float time)
	{
		if (!m_Pressed)
		{
			return;
		}
		StaticRun(p.GetRoot().transform, delegate(object w)
		{
			if (InteractionTest(w))
			{
				InteractionTimeEntity interactionTimeEntity = new InteractionTimeEntity();
				interactionTimeEntity.m_Time = time;
				// Several bodies may map to one target. Re-entering replaces the target's entity
				// and restarts its time.
				m_Bodies[p] = w;
				m_Target[w] = interactionTimeEntity;
				InteractionAdded(w);
			}
		}, m_Type);
		SetSoundEnable(m_Target.Count > 0);
	}

	protected void ColliderExitsBase(PhysicsBody p)
	{
		StaticRun(p.GetRoot().transform, delegate(object w)
		{
			if (InteractionTest(w))
			{
				m_Bodies.Remove(p);
				// A target is dropped only when no body still maps to it. A target that Drag
				// already drained is no longer a key, so InteractionRemoved is not called twice.
				if (m_Target.ContainsKey(w) && !m_Bodies.ContainsValue(w))
				{
					m_Target.Remove(w);
					InteractionRemoved(w);
				}
			}
		}, m_Type);
		SetSoundEnable(m_Target.Count > 0);
	}

	protected virtual bool InteractionTest(object o)
	{
		return true;
	}

	protected virtual void InteractionAdded(object o)
	{
	}

	protected virtual void InteractionRemoved(object o)
	{
	}

	protected virtual void InteractionUpdate(object o, InteractionTimeEntity e, float val)
	{
		e.m_Time -= val;
	}

	protected virtual bool InteractionMustBeFinished(object o, InteractionTimeEntity e)
	{
		return true;
	}

	protected override void Drag(Vector3 distance)
	{
		base.Drag(distance);
		if (m_Target.Count == 0)
		{
			return;
		}
		float val = distance.magnitude;
		foreach (object key in new List<object>(m_Target.Keys))
		{
			InteractionTimeEntity interactionTimeEntity = m_Target[key];
			InteractionUpdate(key, interactionTimeEntity, val);
			// Every target updates each step. The loop walks a copy of the keys, so Remove
			// does not change the collection being enumerated.
			if (!(interactionTimeEntity.m_Time <= 0f) || !InteractionMustBeFinished(key, interactionTimeEntity))
			{
				continue;
			}
			InteractionRemoved(key);
			m_Target.Remove(key);
		}
	}

	public override void ResetState()
	{
		base.ResetState();
		m_Target.Clear();
		m_Bodies.Clear();
	}

	protected Dictionary<PhysicsBody, object> m_Bodies = new Dictionary<PhysicsBody, object>();

	protected Dictionary<object, InteractionTimeEntity> m_Target = new Dictionary<object, InteractionTimeEntity>();
}
