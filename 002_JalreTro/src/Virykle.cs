/*
 * Links a stove's flame intensity to its two burners. When the level rises above 0, both burner
 * tints are tweened to opaque white and both burners are marked hot. When it falls below 1, the
 * tints are tweened to transparent and the burners are cooled. m_Hot ensures each change happens
 * once.
 */
using UnityEngine;

public class Virykle : Fireplace
{
    [SerializeField] protected Kaitlente m_HotL;
    [SerializeField] protected Kaitlente m_HotR;
    protected bool m_Hot;

    protected override void SetIntensityLevelVisual(int level)
    {
        base.SetIntensityLevelVisual(level);
        if (m_Hot && level < 1)
        {
            // 255 * 0 gives alpha 0, a fully transparent tint.
            TweenMaterialColor.Begin(m_HotL.gameObject, 2f, new Color32(255, 255, 255, 255 * 0), 2f);
            TweenMaterialColor.Begin(m_HotR.gameObject, 2f, new Color32(255, 255, 255, 255 * 0), 2f);
            m_Hot = false;
            m_HotL.SetHotForBake(false);
            m_HotR.SetHotForBake(false);
        }
        if (!m_Hot && level > 0)
        {
            TweenMaterialColor.Begin(m_HotL.gameObject, 2f, new Color32(255, 255, 255, 255 * 1), 2f);
            TweenMaterialColor.Begin(m_HotR.gameObject, 2f, new Color32(255, 255, 255, 255 * 1), 2f);
            m_Hot = true;
            m_HotL.SetHotForBake(true);
            m_HotR.SetHotForBake(true);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        // Uses 0.01 in place of 2 as the second argument, so the burners return to transparent
        // almost at once.
        TweenMaterialColor.Begin(m_HotL.gameObject, 0.01f, new Color32(255, 255, 255, 255 * 0), 2f);
        TweenMaterialColor.Begin(m_HotR.gameObject, 0.01f, new Color32(255, 255, 255, 255 * 0), 2f);
    }
}
