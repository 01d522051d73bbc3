/*
 * Pulls a key off a leg while the leg is held. Once the verlet controller stretches past 95
 * percent of its maximum distance, any key snapped in the holder is released and pressed down
 * under the same pointer index.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class KeyLegReleaser : InteractableObject
{
    [SerializeField]
    protected VerletController m_Controller;
    [SerializeField]
    protected KeyLegSH m_Holder;
    protected int m_Index;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        // Stored so that the released key is grabbed with the pointer that grabbed the leg.
        m_Index = index;
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        // With a distance of 9.6 out of a maximum of 10 the ratio is 0.96, which passes. A ratio
        // of exactly 0.95 returns.
        if (!((double)(m_Controller.GetDistance() / m_Controller.GetMaxDistance()) > 0.95))
        {
            return;
        }
        Snapper anySnappedSnapper = m_Holder.GetAnySnappedSnapper();
        if (anySnappedSnapper != null)
        {
            m_Holder.ForcedRelease(anySnappedSnapper);
            InputProcess.Instance.ForceObjectDown(anySnappedSnapper.GetParentObject().gameObject, anySnappedSnapper.GetParentObject().transform.position, m_Index);
        }
    }
}
