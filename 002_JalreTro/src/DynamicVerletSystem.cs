/*
 * Extends the Verlet system so it can follow its moving transform and be switched on and off. Each
 * Update compares the transform's position with the last one seen and shifts every atom by the
 * difference. An inactive system is carried along rigidly, while an active one drags only partly,
 * by m_Compensation. Base integration, constraint solving and transform writing run only while
 * active. Load and ResetMotionWithInternalPosition resync the stored position so they are not
 * mistaken for motion.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicVerletSystem: StaticVerletSystem
{
    [SerializeField]
    protected bool m_InitialScaleOne = false;
    protected bool m_Active = false;
    protected Vector2 m_Position;
    protected Vector3 m_Scale;
    protected override void Awake()
    {
        Init();
    }
    protected override void Init()
    {
        base.Init();
        m_Position = transform.position;
        m_Scale = m_InitialScaleOne ? Vector3.one :  transform.lossyScale;
    }
    public override void Update()
    {
        Vector2 newPosition = transform.position;
        Vector2 difference = newPosition - m_Position;
        // The threshold is a squared length, so moves shorter than about 0.0022 units are ignored
        // and accumulate until they pass it.
        if (difference.sqrMagnitude > 0.000005f)
        {
            float mul = 1f;
            if (m_Active)
            {
                mul = m_Compensation;
            }
            foreach (var atom in m_Atoms)
            {
                atom.DynamicMove(difference, mul);
            }
            m_Position = newPosition;
            m_Update = m_Active;
            if (m_Active)
            {
                ObjectMoved(difference.magnitude);
            }
        }
        if (m_Active)
        {
            base.Update();
        }
    }

    public override void FixedUpdate()
    {
        if (m_Active)
        {
            base.FixedUpdate();
        }
    }

    protected virtual void ObjectMoved(float distance)
    {

    }
    public override void Load(string state)
    {
        base.Load(state);
        m_Position = transform.position;
    }
    public override void ResetMotionWithInternalPosition()
    {
        m_Position = transform.position;
        base.ResetMotionWithInternalPosition();
    }
    protected override void Satisfy()
    {
        // Scales rest lengths by the vertical world scale relative to the one captured at Init;
        // for example, lossy y going from 1 to 2 doubles every target length.
        float compensation = transform.lossyScale.y / m_Scale.y;
        for (int i = 0; i < m_Iterations; ++i)
        {
            // Alternating the sweep direction each iteration keeps the constraints at either end
            // of the list from always being solved last.
            if ((i % 2) == 0)
            {
                for (int con = 0; con < m_Constrain.Length; ++con)
                {
                    m_Constrain[con].FixedProcess(compensation);
                }
            }
            else
            {
                for (int con = m_Constrain.Length - 1; con >= 0; --con)
                {
                    m_Constrain[con].FixedProcess(compensation);
                }
            }
        }
    }
    public virtual void SetActivity(bool active)
    {
        if (m_Active != active)
        {
            // On activation the catch-up Update runs while m_Active is still false, so pending
            // movement is applied with factor 1 and the base steps are skipped before the flag
            // flips.
            if (!m_Active)
            {
                m_Update = true;
                Update();
                FixedUpdate();
            }
            m_Active = active;
        }
    }
    protected override void ColdStartOrReset()
    {
        base.ColdStartOrReset();
        m_Active = true;
    }

    static public void SafeRunForSystem(Transform t, VerletSystemDelegate function)
    {
        // Records each EnableOnVisible's visibility by hash and forces them all into the visible
        // state while function runs on every DynamicVerletSystem below t. Afterwards it calls the
        // visible or invisible handler to match what was recorded.
        Dictionary<int, bool> visible = new Dictionary<int, bool>();
        AdvancedMonoBehaviour.StaticRunChilds<EnableOnVisible>(t, (v) => 
        {
            visible[v.GetHashCode()] = v.IsVisible();
            v.OnBecameVisible();
        });
        AdvancedMonoBehaviour.StaticRunChilds<DynamicVerletSystem>(t, (s) =>
        {
            function(s);
        });
        AdvancedMonoBehaviour.StaticRunChilds<EnableOnVisible>(t, (v) =>
        {
            if (visible[v.GetHashCode()]) v.OnBecameVisible();
            else v.OnBecameInvisible();
        });
    }
}
