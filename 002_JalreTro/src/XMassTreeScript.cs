/*
 * A decorated tree that keeps ornaments where the player drops them. Snap moves a free snap point
 * to the ornament's current world position before attaching it, then re-layers all points by
 * height. Saved state is each snap point's name and local position, matched back by name on load.
 * PostLoad sorts again so the depth order is rebuilt after a restore.
 */
using System.Collections.Generic;
using UnityEngine;

public class XMassTreeMicroSaveData : StateMicroSaveData
{
    public string[] m_Names;
    public Vector3[] m_LocalPositions;
}

public class XMasTreeSnapperHolder : SnapperHolder
{    
    public override void Snap(Snapper snapper)
    {
        Vector3 previousPos = snapper.transform.position;
        int freeIndex = GetFreeSpotIndex(snapper);
        // The point moves first so OnSnapped attaches the ornament right where it already sits.
        m_SnapTransforms[freeIndex].position = previousPos;
        snapper.OnSnapped(this, m_SnapTransforms[freeIndex]);
        SnapSilent(snapper);
        Sort();
    }

    protected void Sort()
    {
        List<Transform> transforms = new List<Transform>();
        transforms.AddRange(m_SnapTransforms);
        transforms.Sort(delegate (Transform x, Transform y)
        {
            return y.position.y.CompareTo(x.position.y);
        });

        for (int i = 0; i < transforms.Count; ++i)
        {
            Vector3 pos = transforms[i].localPosition;
            // The highest point gets the most negative z: with 3 points, z runs -0.002, -0.001 and
            // 0 from top to bottom.
            transforms[i].localPosition = new Vector3(pos.x, pos.y, (transforms.Count - i - 1) * -0.001f);
        }
    }

    public override StateMicroSaveData GetState()
    {
        XMassTreeMicroSaveData data = new XMassTreeMicroSaveData();
        data.m_Names = new string[m_SnapTransforms.Count];
        data.m_LocalPositions = new Vector3[m_SnapTransforms.Count];
        for (int i = 0; i < m_SnapTransforms.Count; ++i)
        {
            data.m_Names[i] = m_SnapTransforms[i].name;
            data.m_LocalPositions[i] = m_SnapTransforms[i].localPosition;
        }

        return data;
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        XMassTreeMicroSaveData fixeddata = (XMassTreeMicroSaveData)data;
        for (int i = 0; i < fixeddata.m_Names.Length; ++i)
        {
            for (int j = 0; j < m_SnapTransforms.Count; ++j)
            {
                // Points whose names are not in the saved arrays keep their position; duplicate
                // names all take the same saved position.
                if (m_SnapTransforms[j].name == fixeddata.m_Names[i])
                {
                    m_SnapTransforms[j].localPosition = fixeddata.m_LocalPositions[i];
                }
            }
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();
        Sort();
    }
}
