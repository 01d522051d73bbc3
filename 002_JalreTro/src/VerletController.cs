/*
 * Pulls one VerletAtom toward this transform, plus an offset eased in over time, while position
 * tracking is on. The target, and optionally the atom itself, is clamped to within m_LimitDistance
 * of m_LimitTransform. Interactable objects switch tracking on and off, and RegisterToSystem
 * reports to the VerletSystem whether this controller is in use. Update runs Process
 * m_ProcessSpeed times per frame; SetProcessSpeed raises that for two seconds, after which it
 * drops back to one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class VerletController : VerletObject
{
    [SerializeField]
    protected VerletAtom m_A;
    [SerializeField]
    protected bool m_SatisfyConstrains;
    [SerializeField]
    protected VerletSystem m_System;
    [SerializeField]
    public bool m_Position;
    [SerializeField]
    protected float m_Speed;
    [SerializeField]
    protected Transform m_LimitTransform;
    [SerializeField]
    protected float m_LimitDistance;
    [SerializeField]
    protected Vector2 m_Offset;
    [SerializeField]
    protected bool m_SecondaryLimitation = true;
    protected Vector2 m_CurOffset;
    protected int m_ProcessSpeed = 1;
    protected float m_TimeToDropSpeed;

    public VerletAtom GetAtom()
    {
        return m_A;
    }

    public void SetPositionTracking(bool p)
    {
        m_Position = p;
    }

    public void SetSatisfyConstrains(bool p)
    {
        m_SatisfyConstrains = p;
    }

    protected void Update()
    {
        for (int i = 0; i < m_ProcessSpeed; i++)
        {
            Process();
        }
        
        if (m_TimeToDropSpeed > 0)
        {
            m_TimeToDropSpeed -= Time.deltaTime;
            if (m_TimeToDropSpeed <= 0)
            {
                m_ProcessSpeed = 1;
            }
        }
    }

    public void RegisterToSystem(bool a)
    {
        // GetHashCode serves as this controller's key with the system.
        m_System.UsedController(a, GetHashCode());
    }

    protected void Process()
    {
        if (m_Position && m_A != null)
        {
            // The offset approaches m_Offset at one unit per second and returns to zero whenever
            // tracking is off, so each grab eases in again.
            m_CurOffset = Vector2.MoveTowards(m_CurOffset, m_Offset, Time.deltaTime);
            Vector2 pos = Limit(transform.position + (Vector3)m_CurOffset, false);
            float dis = Vector2.Distance(m_A.Position, pos);
            // Step is speed times distance times frame time, so the atom slows as it nears the
            // target: distance 2, m_Speed 5 and 0.02 s give a step of 0.2.
            m_A.Position = Vector3.MoveTowards(m_A.Position, pos, Time.deltaTime * m_Speed * dis);

            if (m_SecondaryLimitation)
            {
                m_A.Position = Limit(m_A.Position, true);
            }

            // Constraints are resolved only while the atom is still more than 0.01 from its
            // target.
            if (m_SatisfyConstrains && dis > 0.01f)
            {
                m_System.SatisfyConstrains();
            }

            m_A.ResetMotionWithInternalPosition();
        }
        else
        {
            m_CurOffset = Vector2.zero;
        }
    }

    public float GetDistance()
    {
        Vector2 pos = m_A.Position;
        return Vector2.Distance(m_LimitTransform.position, pos);
    }

    public float GetMaxDistance()
    {
        return m_LimitDistance;
    }

    /// <summary>
    /// Without a limit transform the point passes through; otherwise a point farther than
    /// m_LimitDistance, and also farther than 0.5, is pulled back onto the limit circle, and the
    /// Vector2 return drops z.
    /// </summary>
    protected virtual Vector2 Limit(Vector3 p3, bool hard)
    {       
        if (m_LimitTransform != null)
        {
            Vector3 loc = m_LimitTransform.position;
            if (Vector2.Distance(loc, p3) > m_LimitDistance && Vector2.Distance(loc, p3) > 0.5f)
            {
                Vector3 nor = p3 - loc;
                nor.Normalize();
                nor *= m_LimitDistance;
                p3 = loc + nor;
            }
        }

        return p3;
    }

    public override string Save()
    {
        VerletControllerSave s = new VerletControllerSave();
        // Only local position and the tracking flag persist; the offset, speed and atom state are
        // not saved.
        s.SavePosition = transform.localPosition;
        s.m_Position = m_Position;
        return JsonUtility.ToJson(s);
    }

    public override void Load(string state)
    {
        VerletControllerSave s = new VerletControllerSave();
        // Overwrites a fresh object, so fields missing from the string keep their defaults.
        JsonUtility.FromJsonOverwrite(state, s);
        transform.localPosition = s.SavePosition;
        m_Position = s.m_Position;
    }

    public void SetProcessSpeed(int s)
    {
        m_ProcessSpeed = s;
        // The raised speed holds for 2 seconds, counted down in Update.
        m_TimeToDropSpeed = 2.0f;
    }
}

[System.Serializable]
public class VerletControllerSave
{
    [SerializeField]
    public bool m_Position;
    [SerializeField]
    public Vector3 SavePosition;
}
