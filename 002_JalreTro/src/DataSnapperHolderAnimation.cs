/*
 * Holder settings extended with an animation lock flag and an array of animation state names.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Snapper Holder Data Animation", menuName = "GamePlay/Snappers/Snapper Holder Animation", order = 1)]
public class DataSnapperHolderAnimation : DataSnapperHolder
{
    [FoldoutGroup("Snapper Holder Data")]
    public bool m_LockAnimation;
    [FoldoutGroup("Snapper Holder Data")]
    public string[] m_StateName;
}
