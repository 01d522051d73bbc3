/*
 * Keeps the snap points and physics of the scene being built in step with what the player is
 * dragging. Registering a dragged part marks each child snapper holder available only where the
 * holder and the part both accept each other. Unregistering clears every mark. The nearest-holder
 * search filters holders the same way, then measures 2D distance from a named point on the part.
 * Starting and stopping both hand the Compositor to every child behaviour model and switch all
 * bodies off under the "Composer" key, and the end of a move turns one group of body types on and
 * the rest off.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompositorCompositionRoot : InteractableObject
{
    /// <summary>
    /// Every holder starts unmarked, so no highlight shows before a part is registered.
    /// </summary>
    public override void Start()
    {
        RunChilds<CompositorSnapperHolder>(delegate(CompositorSnapperHolder sh)
        {
            sh.SetAvailable(false);
        });
    }

    public void Register(BehaviourModelBase b)
    {
        RunChilds<CompositorSnapperHolder>(delegate(CompositorSnapperHolder sh)
        {
            sh.SetAvailable(false);
        });
        b.Run<CompositorSnapper>(delegate(CompositorSnapper s)
        {
            RunChilds<CompositorSnapperHolder>(delegate(CompositorSnapperHolder sh)
            {
                // Both sides must agree: the holder's own test skips neighbour checks, and the
                // part may still refuse that holder.
                bool available = sh.CanSnapNoNeighbouringCheck(s) && s.CanBeSnapped(sh);
                if (available)
                {
                    sh.SetAvailable(true);
                }
            });
        });
    }

    /// <summary>
    /// The part itself is not consulted; every holder is cleared.
    /// </summary>
    public void Unregister(BehaviourModelBase b)
    {
        RunChilds<CompositorSnapperHolder>(delegate(CompositorSnapperHolder sh)
        {
            sh.SetAvailable(false);
        });
    }

    public CompositorSnapperHolder GetNearestSnapperHolder(Snapper s)
    {
        List<CompositorSnapperHolder> list = new List<CompositorSnapperHolder>();
        RunChilds<CompositorSnapperHolder>(delegate(CompositorSnapperHolder sh)
        {
            list.Add(sh);
        });

        return GetNearestSnapperHolder(s, list);
    }

    /// <summary>
    /// The passed list is edited in place, so holders that cannot take the part are removed from
    /// the caller's list too; the loop runs backwards so RemoveAt does not skip entries.
    /// </summary>
    public CompositorSnapperHolder GetNearestSnapperHolder(Snapper s, List<CompositorSnapperHolder> list)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!list[i].CanSnapNoNeighbouringCheck(s) || !s.CanBeSnapped(list[i]))
            {
                list.RemoveAt(i);
            }
        }

        if (list.Count > 0)
        {
            // The point to measure from is looked up on the part by the first remaining holder's
            // name and then reused for all holders. For example, with holders at 3 and 1 units
            // away, the one at 1 is returned.
            string searchName = list[0].GetSnapperHolderTransformName();
            Transform point = s.FindInObjectScope(searchName);
            float minDist = float.MaxValue;
            CompositorSnapperHolder nearest = null;
            foreach (CompositorSnapperHolder sh in list)
            {
                Transform sp = sh.GetSnapTransforms()[0];
                float dist = Vector2.Distance(point.position, sp.position);
                if (minDist > dist)
                {
                    minDist = dist;
                    nearest = sh;
                }
            }

            return nearest;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Turns off every child body under the "Composer" key.
    /// </summary>
    protected void SetAllPhysicsOnMovingStart()
    {
        RunChilds<PhysicsBody>(delegate(PhysicsBody b)
        {
            b.EnableBy(false, "Composer");
        });
    }

    /// <summary>
    /// With a true, only connection circles and click capsules or polygons are enabled and every
    /// other body is disabled; a false reverses this. Bodies under HorseBedSHA children are then
    /// forced on either way, and every body is refreshed last so the changes take effect.
    /// </summary>
    public void SetPhysicsOnMovingEnd(bool a)
    {
        RunChilds<PhysicsBody>(delegate(PhysicsBody b)
        {
            if (b is CompositorConnectionPhysicsCircle || b is CompositorClickPhysicsCapsule || b is CompositorClickPhysicsPolygon)
            {
                b.EnableBy(a, "Composer");
            }
            else
            {
                b.EnableBy(!a, "Composer");
            }
        });
        RunChilds<HorseBedSHA>(delegate(HorseBedSHA sh)
        {
            sh.RunChilds<PhysicsBody>(delegate(PhysicsBody b)
            {
                b.EnableBy(true, "Composer");
            });
        });
        RunChilds<PhysicsBody>(delegate(PhysicsBody b)
        {
            b.Refresh();
        });
    }

    public override void PostLoad()
    {
        base.PostLoad();
        // After loading, parts get their normal bodies back and the builder-only ones stay off.
        SetPhysicsOnMovingEnd(false);
    }

    public virtual void StartCompositor(Compositor c, Transform parent)
    {
        RunChilds<CompositorObjectBehaviourModel>(delegate(CompositorObjectBehaviourModel b)
        {
            b.SetCompositor(c);
        });
        SetAllPhysicsOnMovingStart();
    }

    /// <summary>
    /// Physics is switched off here just as it is on start.
    /// </summary>
    public virtual void StopCompositor()
    {
        RunChilds<CompositorObjectBehaviourModel>(delegate(CompositorObjectBehaviourModel b)
        {
            b.SetCompositor(null);
        });
        SetAllPhysicsOnMovingStart();
    }
}
