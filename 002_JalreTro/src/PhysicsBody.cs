using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using Sirenix.OdinInspector;
#endif

public class PhysicsBody : AdvancedMonoBehaviourWithInit
{

    protected HashSet<PhysicsSimulationZone> m_CoveredZones = new HashSet<PhysicsSimulationZone>();
    [SerializeField] protected PhysicsBodyType m_BodyType;
    [SerializeField] protected GameObject m_Root;

    protected Int2 m_Min = new Int2(-1, -1);
    protected Int2 m_Max = new Int2(-1, -1);

    protected Vector3 m_BoundingPosition;
    protected float m_BoundingRadius;

    protected bool m_CollisionTracking = false;
    protected PhysicsBodyType m_CollisionTrackingType;
    protected HashSet<PhysicsBody> m_Collisions = new HashSet<PhysicsBody>();
    protected bool m_RegisteredToBroadphase = false;

    protected HashSet<string> m_DisabledBy = new HashSet<string>();

    public virtual GameObject GetRoot()
    {
        if(this == null)
        {
            return null;
        }
        if (m_Root == null)
        {
            m_Root = gameObject;
        }
        return m_Root;
    }

    public void SetRoot(GameObject root)
    {
        m_Root = root;
    }

    public void SetBodyType(PhysicsBodyType t)
    {
        m_BodyType = t;
    }

    protected override void Init()
    {
        EnableBy(true, "Not defined");
    }

    protected virtual void Enable_Internal(bool e)
    {
        if (e == true)
        {
            DoEnable();
        }
        else
        {
            DoDisable();
        }
    }

    public bool EnableBy(bool enable, string key)
    {
        if (enable == true)
        {
            m_DisabledBy.Remove(key);
        }
        else
        {
            m_DisabledBy.Add(key);
        }
        bool f = (m_DisabledBy.Count == 0) ? true : false;
        Enable_Internal(f);

        return f;
    }

    public HashSet<string> GetHash()
    {
        return m_DisabledBy;
    }

    public void CleanOnReset()
    {
        m_DisabledBy.Clear();
        Enable_Internal(m_DisabledBy.Count == 0);
    }

    public void CompleteDisable()
    {
        m_DisabledBy.Clear();
        DoDisable();
    }

    protected virtual void DoEnable()
    {
        if (m_RegisteredToBroadphase == false)
        {
            RegisterBroadphase(false);
            CalcMinMax(out m_Min, out m_Max);
            RegisterBroadphase(true);
            ReregisterFixedProcessing();
        }
    }

    protected virtual void DoDisable()
    {
        if (m_RegisteredToBroadphase == true)
        {
            StopCollisionTracking();
            RegisterBroadphase(false);
            m_BoundingPosition = Vector3.zero;
            m_Min = m_Max = new Int2(-1, -1);
            ReregisterFixedProcessing();
        }
    }

    public virtual void Refresh()
    {
        if (m_RegisteredToBroadphase == true)
        {
            Int2 min;
            Int2 max;
            CalcMinMax(out min, out max);

            if (min != m_Min || max != m_Max)
            {
                RegisterBroadphase(false);

                m_Min = min;
                m_Max = max;

                RegisterBroadphase(true);
            }
        }
    }

    protected void RegisterBroadphase(bool a)
    {
        if (m_RegisteredToBroadphase != a && PhysicsBroadphase.Instance != null)
        {
            m_RegisteredToBroadphase = a;
            if (a == false)
            {
                PhysicsBroadphase.Instance.Remove(this);
            }
            else
            {
                PhysicsBroadphase.Instance.Add(this);
            }
        }
    }

    protected virtual void CalcMinMax(out Int2 min, out Int2 max)
    {
        min = Int2.zero;
        max = Int2.zero;
    }

    public virtual Int2 GetMin()
    {
        return m_Min;
    }

    public virtual Int2 GetMax()
    {
        return m_Max;
    }

    public PhysicsBodyType GetBodyType()
    {
        return m_BodyType;
    }

    public virtual void Cover(bool covers, PhysicsSimulationZone zone)
    {
        if (covers == true)
        {
            m_CoveredZones.Add(zone);
            Refresh();
        }
        else
        {
            m_CoveredZones.Remove(zone);
        }

        ReregisterFixedProcessing();
    }

    public Vector2 GetBoundingPosition()
    {
        return m_BoundingPosition;
    }

    public float GetBoundingRadius()
    {
        return m_BoundingRadius;
    }

    public void FixedProcess()
    {
        if (m_RegisteredToBroadphase == true)
        {
            if (m_CollisionTracking == true)
            {
                HashSet<PhysicsBody> newCollisions = PhysicsBroadphase.Instance.GetCollisions(this, m_CollisionTrackingType);

                HashSet<PhysicsBody> enters = new HashSet<PhysicsBody>();
                enters.UnionWith(newCollisions);
                enters.ExceptWith(m_Collisions);

                foreach (PhysicsBody en in enters)
                {
                    if (en != null)
                    {
                        CollisionEnters(en);
                    }
                }

                HashSet<PhysicsBody> exits = new HashSet<PhysicsBody>();
                exits.UnionWith(m_Collisions);
                exits.ExceptWith(newCollisions);

                foreach (PhysicsBody ex in exits)
                {
                    if (ex != null)
                    {
                        CollisionExits(ex);
                    }
                }

                m_Collisions = newCollisions;
            }
        }
    }

    protected void ReregisterFixedProcessing()
    {
        if (PhysicsBroadphase.Instance != null)
        {
            if (m_RegisteredToBroadphase == true && m_CollisionTracking == true)
            {
                PhysicsBroadphase.Instance.AddFixedProcess(this);
            }
            else
            {
                PhysicsBroadphase.Instance.RemoveFixedProcess(this);
            }
        }
    }

    public void StartCollisionTracking(PhysicsBodyType type)
    {
        m_CollisionTracking = true;
        m_CollisionTrackingType = type;
        ReregisterFixedProcessing();
    }

    public void StopCollisionTracking()
    {
        m_CollisionTracking = false;
        foreach (PhysicsBody c in m_Collisions)
        {
            CollisionExits(c);
        }
        m_Collisions.Clear();
        ReregisterFixedProcessing();
    }

    protected virtual void CollisionEnters(PhysicsBody b)
    {
        foreach (InteractableObject i in GetRoot().GetComponents<InteractableObject>())
        {
            i.ColliderEnters(b);
        }

        foreach (InteractableObject i in b.GetRoot().GetComponents<InteractableObject>())
        {
            i.ColliderEnters(this);
        }
    }

    protected virtual void CollisionExits(PhysicsBody b)
    {
        foreach (InteractableObject i in GetRoot().GetComponents<InteractableObject>())
        {
            i.ColliderExits(b);
        }

        if (b != null)
        {
            foreach (InteractableObject i in b.GetRoot().GetComponents<InteractableObject>())
            {
                i.ColliderExits(this);
            }
        }
    }

    protected virtual void OnDestroy()
    {
        DoDisable();
    }

    public bool IsEnabled()
    {
        return m_RegisteredToBroadphase;
    }

    public bool Collides(PhysicsSimulationZone z)
    {
        return PhysicsCollisions.Circle_Cicle(m_BoundingPosition, m_BoundingRadius,
            z.GetCenter(), z.GetRadius());
    }

    public virtual bool Collides(PhysicsBody z)
    {
        return PhysicsCollisions.Circle_Cicle(m_BoundingPosition, m_BoundingRadius,
            z.GetBoundingPosition(), z.GetBoundingRadius());
    }

    public virtual bool Collides(Vector2 pos)
    {
        if (m_RegisteredToBroadphase == false) return false;

        return PhysicsCollisions.Circle_Ray(m_BoundingPosition, m_BoundingRadius, pos);
    }

    public virtual Vector2 GetRandomPoint()
    {
        return m_BoundingPosition;
    }

    public virtual float GetArea()
    {
        return 0f;
    }
}
