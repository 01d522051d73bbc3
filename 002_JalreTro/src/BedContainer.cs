/*
 * Moves a bed's parts depending on how many of its snapper holders are occupied. Init records each
 * part's starting local position. BedSHA calls Redistribute after every snap or release, and
 * Redistribute tweens the parts to targets derived from those starting positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class BedContainer : InteractableObject
{
    [SerializeField]
    protected List<SnapperHolder> m_SnapperHolders;

    [SerializeField]
    protected List<Transform> m_MoveTransforms;

    protected Vector3[] m_InitialPositions;

    protected override void Init()
    {
        base.Init();
        m_InitialPositions = new Vector3[m_MoveTransforms.Count];
        for (int i = 0; i < m_InitialPositions.Length; i++)
        {
            m_InitialPositions[i] = m_MoveTransforms[i].localPosition;
        }
    }

    /// <summary>
    /// Holder index i drives move transform i, so both lists must be in the same order. At least
    /// three initial positions are read.
    /// </summary>
    public void Redistribute(bool silent)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < m_SnapperHolders.Count; i++)
        {
            if (m_SnapperHolders[i].GetAnySnappedSnapper() != null)
            {
                list.Add(i);
            }
        }
        Vector3[] array = new Vector3[m_MoveTransforms.Count];
        if (list.Count == 3)
        {
            for (int j = 0; j < array.Length; j++)
            {
                array[j] = m_InitialPositions[j];
            }
        }
        else if (list.Count == 2)
        {
            for (int k = 0; k < array.Length; k++)
            {
                array[k] = m_InitialPositions[1];
            }
            // With two holders occupied, each occupied part moves a quarter of the way toward the
            // middle start. For starts x = -1, 0, 1 this gives -0.75 and 0.75, and the empty part
            // sits at 0.
            array[list[0]] = 0.75f * m_InitialPositions[0] + 0.25f * m_InitialPositions[1];
            array[list[1]] = 0.75f * m_InitialPositions[2] + 0.25f * m_InitialPositions[1];
        }
        else if (list.Count <= 1)
        {
            // With one or no holder occupied, every part collapses onto the middle starting
            // position.
            for (int l = 0; l < array.Length; l++)
            {
                array[l] = m_InitialPositions[1];
            }
        }
        for (int m = 0; m < array.Length; m++)
        {
            TweenLocalPosition component = base.gameObject.GetComponent<TweenLocalPosition>();
            if (component != null)
            {
                Object.Destroy(component);
            }
            // With nothing occupied, positions jump at once. Otherwise each part tweens for 0.4 s
            // from where it is now.
            if (list.Count == 0)
            {
                m_MoveTransforms[m].localPosition = array[m];
            }
            else
            {
                TweenLocalPosition.Begin(m_MoveTransforms[m].gameObject, 0.4f, m_MoveTransforms[m].localPosition, array[m], null, UITweener.Method.EaseIn);
            }
        }
    }
}
