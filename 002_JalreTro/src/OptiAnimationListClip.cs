/*
 * Names one animation clip so the list controller can find it by m_ClipName. If no clip is
 * assigned, GetClip loads the Resources prefab "Animations/" plus m_PrefabName inside
 * StaticSafeRun and takes the clip from that prefab's component of this type.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class OptiAnimationListClip : MonoBehaviour {

    public string m_ClipName;
    public string m_PrefabName;
    public bool DoNotDuplicateInSequence;
    [SerializeField]
    protected AnimationClip m_Clip;

    public void Export() {
    }
    public void Restore() {
    }

    public AnimationClip GetClip() {
        var clip = m_Clip;
        if (m_Clip == null)
            AdvancedMonoBehaviour.StaticSafeRun(() => {
                clip = ((GameObject)Resources.Load("Animations/" + m_PrefabName)).GetComponent<OptiAnimationListClip>().m_Clip;
            });
        return clip;

    }
}
