/*
 * Lets a dragged object snap to a SnapperHolder when released. ActionUp finds holder bodies
 * touching this object's snapper bodies and drops those hidden behind blocking bodies. It sorts
 * the rest by distance and queues a snap interaction with the first compatible holder on each.
 * When snapped, the holder may place the object itself; otherwise a "Snap" placement model moves
 * it under the spot with offset and rotation. These come from the snapper data or from a child
 * transform named by the holder.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Snapper : InteractableObjectWithParameters
{
    /// <summary>
    /// Holder this object is snapped to, or null. Set on snap and cleared on grab, release or
    /// reset.
    /// </summary>
    protected SnapperHolder m_SnapperHolderParent;

    protected PhysicsSimulationZone m_SimulationZone;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        if (m_SnapperHolderParent != null)
        {
            // Picking the object up detaches it so the holder frees its spot.
            m_SnapperHolderParent.Release(this);
            m_SnapperHolderParent = null;
        }

        base.ActionDown(mousePosition, index);
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        // A radius-2 zone around the pointer so nearby SnapperHolder bodies take part in the
        // collision query. It is removed straight after.
        PhysicsSimulationZone z1 = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(mousePosition, 2, PhysicsBodyType.SnapperHolder));

        List<PhysicsBody> collisions = new List<PhysicsBody>();
        RunChilds<PhysicsBody>(delegate(PhysicsBody b)
        {
	        // Only enabled Snapper bodies belonging to this object are tested.
	        if (b.IsEnabled() && b.GetBodyType() == PhysicsBodyType.Snapper && b.GetRoot() == gameObject)
	        {
		        collisions.AddRange(PhysicsBroadphase.Instance.GetCollisions(b, PhysicsBodyType.SnapperHolder).ToArray());
	        }
        });
        
        PhysicsBroadphase.Instance.RemoveSimulationZone(z1);

        if (collisions.Count > 0)
        {
            // A second zone activates blocker bodies for the occlusion rays below.
            PhysicsSimulationZone z2 = PhysicsBroadphase.Instance.AddSimulationZone(new PhysicsSimulationZone(mousePosition, 2, PhysicsBodyType.InteractionBlockInvertDirection));

            // Iterates backwards so RemoveAt doesn't skip entries. A candidate is dropped if any
            // blocker on its ray has z at or below its own.
            for (int i = collisions.Count - 1; i >= 0; i--)
            {
                Vector3 bp = collisions[i].GetBoundingPosition();
                
                List<PhysicsBody> pb = PhysicsBroadphase.Instance.Ray(collisions[i].GetBoundingPosition(), PhysicsBodyType.InteractionBlockInvertDirection);
                
                foreach (PhysicsBody p in pb)
                {
                    if (p.transform.position.z <= collisions[i].transform.position.z)
                    {
                        collisions.RemoveAt(i);
                        break;
                    }
                }
            }
            
            PhysicsBroadphase.Instance.RemoveSimulationZone(z2);
        }

        // Nearest holder first, using 2D distance between transform positions.
        collisions.Sort(delegate (PhysicsBody x1, PhysicsBody x2)
        {
            float d1 = Vector2.Distance(transform.position, x1.transform.position);
            float d2 = Vector2.Distance(transform.position, x2.transform.position);
            return d1.CompareTo(d2);
        });
        
        foreach (PhysicsBody c in collisions)
        {
            SnapperHolder[] sh = c.GetRoot().GetComponents<SnapperHolder>();
            for (int i = 0; i < sh.Length; i++)
            {
                SnapperHolder p = sh[i];
                // Only the first holder component that accepts this object is considered per body.
                // The break happens even if it has no free spot transform.
                if (p.CanSnap(this))
                {
                    Transform t = p.GetSnapTransform(p.GetFreeSpotIndex(null));
                    if (t != null)
                    {
		                // The snap happens later through the interaction callback, keyed by the
		                // spot's z.
		                AddInteraction(this, t, delegate() { p.Snap(this); }, t.position.z);
	                }
	                
                    break;
                }
            }
        }

        // Runs after the interactions are queued.
        base.ActionUp(mousePosition);
    }

    /// <summary>
    /// The holder gets first say on placement; the default Snap model is used only if it returns
    /// false.
    /// </summary>
    public virtual void OnSnapped(SnapperHolder snapperHolder, Transform parent, bool effect = true)
    {
        OnSnappedSilent(snapperHolder);

        if (!snapperHolder.SetPlacementOnSnap(this, parent, effect))
        {
			SetPlacementOnSnaped(snapperHolder, parent, effect);
		}
    }

    public virtual void OnFastSnapped(SnapperHolder snapperHolder, Transform parent, bool effect)
    {
        OnSnappedSilent(snapperHolder);

        if (!snapperHolder.SetPlacementOnSnap(this, parent, effect))
        {
			SetPlacementOnSnaped(snapperHolder, parent, effect);
		}
    }

    /// <summary>
    /// Builds a Snap placement with unit scale. The callback plays both sides' effects only when
    /// effect is true.
    /// </summary>
    protected virtual void SetPlacementOnSnaped(SnapperHolder snapperHolder, Transform parent, bool effect)
    {
	    Vector3 r = GetRotationOffset(snapperHolder);
	    Vector3 p = GetPositionOffset(snapperHolder);
	    Vector3 s = Vector3.one;
	    ActionDelegate a = delegate()
	    {
		    if (effect)
		    {
                PlayEffects(snapperHolder);
                snapperHolder.PlayEffects(this);
            }
	    };
	    
	    Run<BehaviourModelBase>(delegate(BehaviourModelBase c)
	    {
		    c.CreatePlacementModel("Snap", string.Empty, new StandardSnapPlacementModelParams(parent, p, false, r, s, a));
	    });
    }

    public virtual void OnSnappedSilent(SnapperHolder snapperHolder)
    {
        m_SnapperHolderParent = snapperHolder;
    }

    public virtual void OnReleased(SnapperHolder sh)
    {
        m_SnapperHolderParent = null; 
    }

    public virtual void PlayEffects(SnapperHolder snapperHolder)
    {
    }

    /// <summary>
    /// With no holder transform name, returns the data offset unchanged. Otherwise it searches this
    /// object's children for the first transform with that name. The offset is the negated local
    /// position of that transform in its parent object, so that marker lands on the spot. The
    /// result is then rotated by the rotation offset. For example, a marker at (0,-0.5,0) gives
    /// (0,0.5,0), and with rotation (0,0,180) that becomes (0,-0.5,0).
    /// </summary>
    public virtual Vector3 GetPositionOffset(SnapperHolder snapperHolder)
    {
        string name = snapperHolder.GetSnapperHolderTransformName();
        Vector3 offset = Parameters().m_Offset;
        if (name != string.Empty)
        {
	        Transform tr = null;
	        StaticRunChilds<Transform, ObjectBase>(transform, delegate (Transform t)
	        {
		        if (tr == null && t.name == name)
		        {
			        tr = t;
		        }
	        });
	        if (tr != null)
	        {
		        offset = -InteractableObject.StaticGetParentObject(tr).transform.InverseTransformPoint(tr.position);
	        }
	        else if (name == "SHTransBottom") // костыль
	        {
		        // Used when no child matches "SHTransBottom"; needs an ObjectBottom on the parent
		        // object.
		        offset = -GetParentObject().GetComponent<ObjectBottom>().GetOffset(ObjectBottomType.Ground);
	        }

	        return new Quaternion { eulerAngles = GetRotationOffset(snapperHolder) } * offset;
        }

        return offset;
    }

    /// <summary>
    /// Unlike the position search, transform.Find looks up a path below this object's direct
    /// children. A found transform's local Euler angles replace the data rotation.
    /// </summary>
    public virtual Vector3 GetRotationOffset(SnapperHolder snapperHolder)
    {
        string name = snapperHolder.GetSnapperHolderTransformName();
        Vector3 rotation = Parameters().m_Rotation;
        if (name != string.Empty)
        {
            Transform t = transform.Find(name);
            if (t != null)
            {
                rotation = t.localRotation.eulerAngles;
            }
        }

        return rotation;
    }

    public DataSnapper Parameters()
    {
	    return GetConvertedParameters<DataSnapper>();
    }

    public SnapperHolder GetSnapperHolder()
    {
	    return m_SnapperHolderParent;
    }

    public virtual bool CanBeSnapped(SnapperHolder sh)
    {
	    // Only a free snapper can be snapped.
	    return m_SnapperHolderParent == null;
    }

    public override void ResetState()
    {
	    // Clears the holder without notifying it.
	    m_SnapperHolderParent = null;
    }
}
