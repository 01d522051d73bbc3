using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shakes the door animation on click only when every listed holder is empty; with an empty list it
/// always shakes.
/// </summary>
public class DoorHintMiegamojo : InteractableObject
{
    [SerializeField]
    protected Animation m_Animator;
    [SerializeField]
    protected List<SnapperHolder> m_SnaperHolders;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        bool shake = true;
        // One occupied holder is enough to suppress the shake.
        foreach (SnapperHolder s in m_SnaperHolders)
        {
            if (s.GetAnySnappedSnapper() != null)
                shake = false;
        }

        if (shake == true)
            m_Animator.Play();
    }
}
