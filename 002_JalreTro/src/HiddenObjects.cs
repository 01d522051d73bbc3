/*
 * Parks transforms under m_Destination and brings them back exactly where they were. AddTransform
 * records the parent and local pose in a HiddenTransformEntity, moves the object, and switches off
 * its cameras, verlet systems and physics bodies. RemoveTransform restores the pose and turns
 * these back on in a set order. The game positions of hub-bound DynamicPosition components are
 * shifted by m_Destination's world position on the way out and shifted back on return.
 */
using UnityEngine;
using System.Collections.Generic;



public class HiddenTransformEntity
{
    public Transform m_Parent;
    public Vector3 m_LocalPosition;
    public Vector3 m_LocalRotation;
    public Vector3 m_LocalScale;
}

public class HiddenObjects : AdvancedMonoBehaviour
{
    public static HiddenObjects Instance;

    [SerializeField] protected Transform m_Destination;

    protected Dictionary<Transform, HiddenTransformEntity> m_Entities = new Dictionary<Transform, HiddenTransformEntity>();

    public HiddenObjects()
    {
        InstanceStart(ref Instance);
    }

    void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    public void AddTransform(Transform t)
    {
        // A transform that is already parked is left alone, so its first recorded pose is kept.
        if (!m_Entities.ContainsKey(t))
        {
            HiddenTransformEntity e = new HiddenTransformEntity();
            e.m_Parent = t.parent;
            e.m_LocalPosition = t.localPosition;
            e.m_LocalRotation = t.localEulerAngles;
            e.m_LocalScale = t.localScale;

            m_Entities[t] = e;

            // The parent is recorded before reparenting, because the parent setter replaces
            // t.parent and keeps the world position.
            t.parent = m_Destination;
            t.Identity();

            StaticRunChilds<Camera>(t, delegate (Camera c)
            {
                c.enabled = false;
            });

            StaticRunChilds<DynamicVerletSystem>(t, delegate (DynamicVerletSystem d)
            {
                d.SetActivity(false);
            });

            StaticRunChilds<BehaviourModelBase>(t, delegate (BehaviourModelBase b)
            {
                // Behaviour models get PreSave before any positions are shifted.
                b.PreSave();
            });

            // With m_Destination at (1000, 0, 0), a game position of (5, 2, 0) becomes (-995, 2,
            // 0) here and returns to (5, 2, 0) in RemoveTransform. m_Destination must not move
            // while objects are parked, or the two shifts will not cancel.
            Vector3 dif = m_Destination.position;

            StaticRunChilds<DynamicPosition>(t, delegate (DynamicPosition d)
            {
                if (d.GetHub() != null)
                {
                    Vector3 p = d.GetGamePosition();
                    p -= dif;
                    d.SetGamePosition(p);
                    d.SetRenderPosition(p);
                }
            });

            StaticRunChilds<StaticPosition>(t, (p) =>
            {
                p.RefreshByLocalPosition();
            });

            StaticRunChilds<PhysicsBody>(t, (b) =>
            {
                b.EnableBy(false, GetHashCode().ToString());
            });
        }
    }

    public void RemoveTransform(Transform t)
    {
        if (m_Entities.ContainsKey(t))
        {
            HiddenTransformEntity e = m_Entities[t];
            m_Entities.Remove(t);

            // The local values are written after the parent, so the saved local pose replaces the
            // world position that the parent setter kept.
            t.parent = e.m_Parent;
            t.localPosition = e.m_LocalPosition;
            t.localEulerAngles = e.m_LocalRotation;
            t.localScale = e.m_LocalScale;

            Vector3 dif = m_Destination.position;

            StaticRunChilds<DynamicPosition>(t, delegate (DynamicPosition d)
            {
                if (d.GetHub() != null)
                {
                    Vector3 p = d.GetGamePosition();
                    p += dif;
                    d.SetGamePosition(p);
                    d.SetRenderPosition(p);
                }
            });

            StaticRunChilds<StaticPosition>(t, (p) =>
            {
                p.RefreshByLocalPosition();
            });

            // This uses the same hash key as AddTransform, so this enable matches the earlier
            // disable.
            StaticRunChilds<PhysicsBody>(t, (b) =>
            {
                b.EnableBy(true, GetHashCode().ToString());
            });

            // EnableOnVisible components get OnBecameVisible before the verlet systems restart and
            // OnBecameInvisible after. Cameras come back last.
            StaticRunChilds<EnableOnVisible>(t, (v) =>
            {
                v.OnBecameVisible();
            });

            StaticRunChilds<DynamicVerletSystem>(t, delegate (DynamicVerletSystem d)
            {
                d.SetActivity(true);
            });

            StaticRunChilds<EnableOnVisible>(t, (v) =>
            {
                v.OnBecameInvisible();
            });

            StaticRunChilds<Camera>(t, delegate (Camera c)
            {
                c.enabled = true;
            });
        }
    }
}
