/*
 * Dwarf character that, after animation each frame, pins the upper arm and leg bones to
 * inspector-set x and y offsets while keeping their animated z. For its first two frames it also
 * asks DynamicScaler to rescale preserved transforms.
 */
using UnityEngine;

public class CharacterDwarf : Character
{
    /// <summary>
    /// Counts down from 2, so the rescale runs only in the first two LateUpdate calls.
    /// </summary>
    protected int m_Refreshed = 2;

    [SerializeField] protected Vector2 m_ArmRightPos;
    [SerializeField] protected Vector2 m_ArmLeftPos;
    [SerializeField] protected Vector2 m_LegRightPos;
    [SerializeField] protected Vector2 m_LegLeftPos;

    [SerializeField] protected CharacterScelet m_Scelet;

    void LateUpdate()
    {
        if (m_Refreshed > 0)
        {
            m_Refreshed--;
            Run<DynamicScaler>(s => s.RescalePreservedTransforms());
        }

        m_Scelet.m_ArmL1_Bone.localPosition = new Vector3(m_ArmLeftPos.x, m_ArmLeftPos.y, m_Scelet.m_ArmL1_Bone.localPosition.z);
        m_Scelet.m_ArmR1_Bone.localPosition = new Vector3(m_ArmRightPos.x, m_ArmRightPos.y, m_Scelet.m_ArmR1_Bone.localPosition.z);

        m_Scelet.m_LegL1_Bone.localPosition = new Vector3(m_LegLeftPos.x, m_LegLeftPos.y, m_Scelet.m_LegL1_Bone.localPosition.z);
        m_Scelet.m_LegR1_Bone.localPosition = new Vector3(m_LegRightPos.x, m_LegRightPos.y, m_Scelet.m_LegR1_Bone.localPosition.z);
    }
}
