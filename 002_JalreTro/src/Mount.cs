/*
 * Base for accessories that are dragged onto characters. Press starts tracking mount-holder
 * bodies, opens a simulation zone at the pointer and detaches the accessory from its trigger.
 * Release tries the overlapping holders nearest first and queues a mount on the first that
 * accepts. OnMounted then records the trigger and creates a snap placement whose completion plays
 * the effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum MountStates
{
	On,
	Off,
	OffButDrag
}

public class Mount : InteractableObject
{
    [SerializeField]
    public SoundType m_Sound;
    [SerializeField]
    public ExpressionType m_Emotion;
    [SerializeField]
    public ParticleType m_Effect;

    /// <summary>
    /// The trigger currently holding this mount; null means unmounted.
    /// </summary>
    protected CharacterTrigger m_MountTriggerParent = null;
    protected PhysicsSimulationZone m_SimulationZone;

    protected override void Init()
	{
		SetMountState(MountStates.Off);
	}

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		RunChilds<PhysicsBody, ObjectBase>(b =>
		{
			if ( b.GetBodyType() == PhysicsBodyType.Mount )
			{
				b.StartCollisionTracking(PhysicsBodyType.MountHolder);
			}
		});
        // A zone of radius 3 for mount-holder bodies. It is kept so ActionStay can move it and
        // ActionUp, ResetState and OnDestroy can remove it.
        m_SimulationZone = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(mousePosition, 3,
            PhysicsBodyType.MountHolder));

        // Pressing a mounted accessory first detaches it from its trigger.
        if (m_MountTriggerParent != null)
		{
			m_MountTriggerParent.UnMount(this);
		}
		base.ActionDown(mousePosition, index);

		SetMountState(MountStates.OffButDrag);
	}

	public override void ActionStay(Vector3 mousePosition)
	{
		if (m_SimulationZone != null)
		{
			// The zone is removed and added again around the position change, not moved in place.
			PhysicsBroadphase.Instance.RemoveSimulationZone(m_SimulationZone);
			m_SimulationZone.SetPosition(mousePosition);
			PhysicsBroadphase.Instance.AddSimulationZone(m_SimulationZone);
		}
		base.ActionStay(mousePosition);
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		List<PhysicsBody> collisions = new List<PhysicsBody>();

		RunChilds<PhysicsBody, ObjectBase>(b =>
		{
			// Only enabled mount bodies whose root is this object are checked.
			if ( b.IsEnabled() && b.GetBodyType() == PhysicsBodyType.Mount && b.GetRoot() == gameObject )
			{
				collisions.AddRange(PhysicsBroadphase.Instance.GetCollisions(b, PhysicsBodyType.MountHolder).ToArray());
				b.StopCollisionTracking();
			}
		});

		if (m_SimulationZone != null)
		{
			PhysicsBroadphase.Instance.RemoveSimulationZone(m_SimulationZone);
			m_SimulationZone = null;
		}

		if ( collisions != null && collisions.Count > 0 )
		{
			// Nearest first, by 2D distance from this object, ignoring z.
			collisions.Sort((x1, x2) =>
			{
				return Vector2.Distance(transform.position, x1.transform.position).CompareTo(
					Vector2.Distance(transform.position, x2.transform.position));
			});

			foreach (PhysicsBody body in collisions)
			{
				CharacterTrigger ct = body.GetRoot().GetComponent<CharacterTrigger>();
				// When a trigger accepts the mount but CanBeMounted rejects it, MountImpossible
				// runs and the search continues. The first full match queues the mount at the
				// holder's z and stops the loop.
				if ( ct != null && ct.CanMount(this) )
				{
					if (CanBeMounted(ct))
					{
						AddInteraction(this, ct, () =>
						{
							ct.Mount(this);
						}, body.transform.position.z);
					    break;
					}
					else
					{
                        MountImpossible(ct);
					}
				}
			}
		}

		base.ActionUp(mousePosition);
		SetMountState(MountStates.Off);
	}

	/// <summary>
	/// Hook that lets subclasses veto a trigger; the base accepts every trigger.
	/// </summary>
	public virtual bool CanBeMounted(CharacterTrigger ct)
	{
		return true;
	}

    public virtual void MountImpossible(CharacterTrigger ct)
    {
        
    }

	protected virtual void PlayEffects(CharacterTrigger trigger)
	{
		PlaySound(trigger);
		PlayParticles(trigger);
		PlayEmotion(trigger, false);
	}

	protected virtual void PlaySound(CharacterTrigger trigger)
	{
		// Sound and particles are each skipped when set to their Null value, and emotion when
		// Neutral_NoSound.
		if ( m_Sound.m_SoundEnum != CastleSounds.Null )
		{
			SoundManager.Instance.CreateAudio(m_Sound.m_SoundEnum, 0f, false, transform);
		}
	}

	protected virtual void PlayParticles(CharacterTrigger trigger)
	{
		if (m_Effect != ParticleType.Null)
		{
			ParticleManager.CreateEffect(m_Effect, transform.position + new Vector3(0, 0, -0.1f), 2f);
		}
	}

	protected virtual void PlayEmotion(CharacterTrigger trigger, bool silent)
	{
		if ( m_Emotion != ExpressionType.Neutral_NoSound )
		{
			SafeRun(() =>
			{
				trigger.GetParentCharacter().Run<CharacterEmotions>(c =>
				{
					// The expression plays after 0.15 s; the lookup of the parent character runs
					// inside SafeRun.
					c.PlayExpressionDelayed(m_Emotion, 0.15f, false, silent);
				});
			});
		}
	}

	public virtual void OnMounted(CharacterTrigger trigger)
	{
        OnMountedSilent(trigger);

        // The state is set before the snap runs, so IsMounted is already true during it.
        SetPlacementOnMounted(trigger);
    }

    protected virtual void SetPlacementOnMounted(CharacterTrigger trigger)
    {
        Vector3 pos = GetPositionOffset(trigger);
        Vector3 rot = GetRotationOffset(trigger);
        Vector3 scale = Vector3.one;
        Transform parent = trigger.transform;
        Run<BehaviourModelBase>(c =>
        {
            // Effects on both sides play only when the snap calls its completion callback.
            c.CreatePlacementModel("MountSnap", "", new StandardMountSnapPlacementModelParams(parent, pos, rot, scale, () =>
            {
                PlayEffects(trigger);
                trigger.PlayEffects(this);
            }));
        });
    }

    public virtual void OnMountedSilent(CharacterTrigger trigger)
    {
        m_MountTriggerParent = trigger;
        SetMountState(MountStates.On);
    }

	public virtual void OnUnMounted(CharacterTrigger ct)
	{
		m_MountTriggerParent = null;
		SetMountState(MountStates.Off);
	}

	public bool IsMounted()
	{
		return m_MountTriggerParent != null;
	}

	public virtual Vector3 GetPositionOffset(CharacterTrigger ct)
	{
		Vector3 f = Vector3.zero;
		string triggerFindByName = ct.GetTriggerTransformName();
		Transform triggerTransform = null;

		// When the name is empty or no child matches, the offset stays zero.
		if ( triggerFindByName != string.Empty )
		{
			triggerTransform = FindInObjectScope(triggerFindByName);
		}

		if (triggerTransform != null)
		{
			// Negated local position of the named child, rotated by the offset rotation. A child
			// at (1,0,0) with a 90° z rotation gives (0,-1,0).
			f = -triggerTransform.localPosition;
			f = (new Quaternion() { eulerAngles = GetRotationOffset(ct)}) * f;
		}
		return f;
	}

	public virtual Vector3 GetRotationOffset(CharacterTrigger ct)
	{
		Vector3 f = Vector3.zero;
		string triggerFindByName = ct.GetTriggerTransformName();
		Transform triggerTransform = null;

		if (triggerFindByName != string.Empty)
		{
			triggerTransform = FindInObjectScope(triggerFindByName);
		}

		if (triggerTransform != null)
		{
			f = triggerTransform.localRotation.eulerAngles;
		}
		return f;
	}

	public override void ResetState()
	{
		base.ResetState();
		m_MountTriggerParent = null;
		SetMountState(MountStates.Off);
		if ( m_SimulationZone != null )
		{
			PhysicsBroadphase.Instance.RemoveSimulationZone(m_SimulationZone);
			m_SimulationZone = null;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		SafeRun(() =>
		{
			if ( m_SimulationZone != null )
			{
				PhysicsBroadphase.Instance.RemoveSimulationZone(m_SimulationZone);
				m_SimulationZone = null;
			}
		});
	}

	public CharacterTrigger GetTrigger()
	{
		// Checks only the direct parent, not m_MountTriggerParent.
		Transform p = transform.parent;
		if ( p != null )
		{
			return p.GetComponent<CharacterTrigger>();
		}
		return null;
	}

	/// <summary>
	/// Empty hook called on every state change.
	/// </summary>
	protected virtual void SetMountState(MountStates s)
	{

	}
}
