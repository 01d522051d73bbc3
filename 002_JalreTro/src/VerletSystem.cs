/*
 * Runs a group of VerletAtoms and VerletConstrains found in children. Each fixed step integrates
 * the atoms with m_Gravity and then relaxes every constraint m_Iterations times, and each frame
 * writes atom positions to transforms. With m_UseStandBy the system sleeps when the atoms nearly
 * stop and no controller holds it, and UsedController wakes it. State is saved as JSON records per
 * VerletObject and reloaded by path and component index. ColdStartOrReset loads m_DefaultState in
 * a neutral pose and remeasures constraint rest lengths.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class VerletSystem : InteractableObject
{
    [SerializeField]
    protected int m_Iterations = 6;
    [SerializeField]
    protected Vector3 m_Gravity;
    [SerializeField]
    protected float m_Compensation;
    [SerializeField]
    protected string m_DefaultState;
    [SerializeField]
    protected string m_DefaultGameState;
    [SerializeField]
    protected bool m_UseStandBy;
    [SerializeField]
    protected float m_StandByTreshold = 0.0002f;
    [SerializeField]
    protected VerletSystem[] m_SlaveSystems;

    protected VerletAtom[] m_Atoms;
    protected VerletConstrain[] m_Constrain;
    /// <summary>
    /// Hashes of controllers currently holding the system; while any remain, it never goes to
    /// standby.
    /// </summary>
    protected HashSet<int> m_Controller = new HashSet<int>();
    /// <summary>
    /// True while the simulation steps; FixedUpdate and Update both do nothing when it is false.
    /// </summary>
    protected bool m_Update = false;
    protected float m_StandByCheckTime;

    protected override void Init()
    {
        m_Atoms = GetComponentsInChildren<VerletAtom>();
        m_Constrain = GetComponentsInChildren<VerletConstrain>();
        ColdStartOrReset();
    }
    public virtual void FixedUpdate()
    {
        if (m_Update)
        {
            foreach (var atom in m_Atoms)
            {
                // m_Gravity is a Vector3 passed as a Vector2, so its z is dropped, and it is added
                // once per fixed step without time scaling.
                atom.FixedProcess(m_Gravity);
            }
            Satisfy();
            if (m_UseStandBy)
            {
                m_StandByCheckTime += Time.fixedDeltaTime;
                if (m_StandByCheckTime >= 0.5f)
                {
                    // Checked every 0.5 s of fixed time, with the remainder carried over.
                    m_StandByCheckTime %= 0.5f;
                    if (m_Controller.Count == 0)
                    {
                        float v = 0;
                        // The threshold scales with atom count: 20 atoms at the default 0.0002
                        // must total at least 0.004 of speed to keep running, and the sum stops
                        // early once that is reached.
                        float tr = m_StandByTreshold * m_Atoms.Length;
                        foreach (var atom in m_Atoms)
                        {
                            float uds = atom.Velocity.magnitude;
                            v += uds;
                            if (v >= tr)
                            {
                                break;
                            }
                        }
                        if (v < tr)
                        {
                            m_Update = false;
                        }
                    }
                }
            }
        }
    }
    public void SatisfyConstrains()
    {
        Satisfy();
    }
    protected virtual void Satisfy()
    {
        for (int i = 0; i < m_Iterations; ++i)
        {
            for (int con = 0; con < m_Constrain.Length; ++con)
            {
                m_Constrain[con].FixedProcess(1f);
            }
        }
    }
    public virtual void Update()
    {
        if (m_Update)
        {
            foreach (var atom in m_Atoms)
            {
                atom.Process();
            }
        }
    }
    [Button("SaveDefaultState")]
    public void SaveDefaultState()
    {
        m_DefaultState = Save();
    }
    [Button("LoadDefaultState")]
    public void LoadDefaultState()
    {
        Load(m_DefaultState);
    }
    [Button("SaveDefaultGameState")]
    public void SaveDefaultGameState()
    {
        m_DefaultGameState = Save();
    }
    [Button("LoadDefaultGameState")]
    public void LoadDefaultGameState()
    {
        // Falls back to m_DefaultState when no game state was saved.
        if (m_DefaultGameState != string.Empty)
        {
            Load(m_DefaultGameState);
        }
        else
        {
            Load(m_DefaultState);
        }
    }
    public string Save()
    {
        VerletSaveData data = new VerletSaveData();
        data.Data = new List<VerletSaveEntity>();
        this.RunChilds<VerletObject>((o) =>
        {
            string state = o.Save();
            // Objects returning an empty state, such as plain VerletObjects, are left out of the
            // record.
            if (state != string.Empty)
            {
                VerletSaveEntity entity = new VerletSaveEntity();
                o.BaseSave(entity, state);
                data.Data.Add(entity);
            }
        });
        return JsonUtility.ToJson(data);
    }
    public virtual void Load(string state)
    {
        if (string.IsNullOrEmpty(state))
        {
            return;
        }
        VerletSaveData data = JsonUtility.FromJson<VerletSaveData>(state);
        foreach (var entity in data.Data)
        {
            // Entries whose path or component index no longer matches are skipped without error.
            Transform child = transform.Find(entity.Path);
            if (child != null)
            {
                var objs = child.GetComponents<VerletObject>();
                if (entity.SequenceIndex >= 0 && entity.SequenceIndex < objs.Length)
                {
                    objs[entity.SequenceIndex].Load(entity.State);
                }
            }
        }
    }
    public virtual void ResetMotionWithInternalPosition()
    {
        foreach (var atom in m_Atoms)
        {
            atom.ResetMotionWithInternalPosition();
        }
    }
    public void UsedController(bool a, int hash)
    {
        foreach (var slave in m_SlaveSystems)
        {
            // Slaves are told first, regardless of standby; without standby, nothing local
            // changes.
            slave.UsedController(a, hash);
        }
        if (m_UseStandBy)
        {
            if (a)
            {
                m_Update = true;
                // The HashSet makes repeated holds by the same hash count once, so one release
                // frees it.
                m_Controller.Add(hash);
                m_StandByCheckTime = 0f;
            }
            else
            {
                m_Controller.Remove(hash);
            }
        }
    }
    protected virtual void ColdStartOrReset()
    {

        // Detaches the parent object and zeroes its rotation and scale, so that loaded local
        // positions and the world-distance rest lengths from PostLoad come out unrotated and
        // unscaled. The parent, rotation and scale are all restored afterwards.
        var par = GetParentObject();
        Vector3 localRot = par.transform.eulerAngles;
        Vector3 localScale = par.transform.localScale;
        Transform parTr = par.transform.parent;
        par.transform.parent = null;
        par.transform.eulerAngles = Vector3.zero;
        par.transform.localScale = Vector3.one;

        // Load must come before PostLoad so the rest lengths are measured from the loaded
        // positions.
        Load(m_DefaultState);
        foreach (var con in m_Constrain)
        {
            con.PostLoad();
        }
        // Standby systems start asleep until a controller wakes them.
        m_Update = !m_UseStandBy;
        m_Controller.Clear();

        m_StandByCheckTime = 0f;
        par.transform.parent = parTr;
        par.transform.eulerAngles = localRot;
        par.transform.localScale = localScale;
    }
    public override void ResetState()
    {
        base.ResetState();
        ColdStartOrReset();
    }
}
