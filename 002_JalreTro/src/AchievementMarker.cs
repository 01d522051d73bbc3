/*
 * Starts an achievement through the manager, anchored to the optional root transform or else this
 * object's own.
 */
using UnityEngine;

public class AchievementMarker : AdvancedMonoBehaviour {

    [SerializeField]
    protected Transform m_Root;

    public AchievementEntity StartAchievement(AchievementType type, float delay = 0f) {
        var p = base.transform;
        if (m_Root != null)
            p = m_Root;
        return AchievementManager.Instance.StartAchievement(p, type, delay);
    }
}
