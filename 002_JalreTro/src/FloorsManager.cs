/*
 * Shows and hides level floors, and the mid-floor pieces between them, through two maps: m_Target
 * holds the wanted active state of each transform and m_Cur the state applied. Public calls first
 * write targets, then Release(e) applies only the transforms whose target equals e, so showing and
 * hiding can happen at different moments. EnableSingleFloor uses this to show the chosen floor at
 * once while hiding the rest half a second later. Init must run first so that every transform has
 * a map entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorsManager:AdvancedMonoBehaviourWithInit
{
    public static FloorsManager Instance;
    /// <summary>
    /// Mid piece i is treated as lying between floor i and floor i+1, as EnableFloorInternal shows.
    /// </summary>
    [SerializeField] protected Transform[] m_FloorTransforms;
    [SerializeField] protected Transform[] m_MidFloorTransforms;

    protected Dictionary<Transform, bool> m_Cur = new Dictionary<Transform, bool>();
    protected Dictionary<Transform, bool> m_Target = new Dictionary<Transform, bool>();
    protected void Awake()
    {
        InstanceStart(ref Instance);
    }
    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
    public Transform[] GetFloorTransforms()
    {
        return m_FloorTransforms;
    }
    protected override void Init()
    {
        for (int i = 0; i < m_FloorTransforms.Length; i++)
        {
            m_Cur[m_FloorTransforms[i]] = m_FloorTransforms[i].gameObject.activeSelf;
            m_Target[m_FloorTransforms[i]] = m_FloorTransforms[i].gameObject.activeSelf;
        }
        for (int i = 0; i < m_MidFloorTransforms.Length; i++)
        {
            m_Cur[m_MidFloorTransforms[i]] = m_MidFloorTransforms[i].gameObject.activeSelf;
            m_Target[m_MidFloorTransforms[i]] = m_MidFloorTransforms[i].gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Stops any pending delayed hide first, so it cannot undo this call later.
    /// </summary>
    public void EnableAllFloors(bool e)
    {
        StopAllCoroutines();
        EnableAllFloorsInternal(e);
        Release(true);
        Release(false);
    }
    /// <summary>
    /// The index is clamped: -1 shows floor 0 and an index past the end shows the last floor.
    /// Showing is applied now, and hiding waits in ReleaseMethod.
    /// </summary>
    public void EnableSingleFloor(int i)
    {
        i=Mathf.Clamp(i, 0, m_FloorTransforms.Length - 1);
        EnableAllFloorsInternal(false);
        EnableFloorInternal(i);
        Release(true);
        StartCoroutine(ReleaseMethod(false));
    }
    /// <summary>
    /// Leaves the other targets alone and applies both states at once, adding floor i to the floors
    /// already shown.
    /// </summary>
    public void EnableAdditionalFloor(int i)
    {
        i = Mathf.Clamp(i, 0, m_FloorTransforms.Length - 1);
        EnableFloorInternal(i);
        Release(true);
        Release(false);
    }
    /// <summary>
    /// Enumerates m_Target while writing only m_Cur, so the dictionary being looped over is never
    /// modified.
    /// </summary>
    public void Release(bool e)
    {
        foreach (Transform t in m_Target.Keys)
        {
            if (m_Target[t] == e)
            {
                m_Cur[t] = e;
                t.gameObject.SetActive(e);
            }
        }
    }
    protected IEnumerator ReleaseMethod(bool e)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        Release(e);
    }
    protected void EnableAllFloorsInternal(bool e)
    {
        for (int i = 0; i < m_FloorTransforms.Length; i++)
        {
            m_Target[m_FloorTransforms[i]] = e;
        }
        for (int i = 0; i < m_MidFloorTransforms.Length; i++)
        {
            m_Target[m_MidFloorTransforms[i]] = e;
        }
    }
    /// <summary>
    /// Floor i also shows mid piece i above it and mid piece i-1 below it when they exist. For
    /// example, with three mid pieces, floor 0 adds mid 0 only, and floor 3 adds mid 2 only.
    /// </summary>
    protected void EnableFloorInternal(int i)
    {
        m_Target[m_FloorTransforms[i]] = true;
        if (i < m_MidFloorTransforms.Length)
        {
            m_Target[m_MidFloorTransforms[i]] = true;
        }
        if (i > 0)
        {
            m_Target[m_MidFloorTransforms[i - 1]] = true;
        }
    }
}
