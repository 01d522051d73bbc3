/*
 * Makes a light sprite flicker while it is on. The sprite's alpha is its brightness: it fades in
 * to full over m_FadeTime after SetOn(true) and out to 0 after SetOn(false), and while lit it is
 * scaled by a flicker level, a new random value between m_MinAlpha and 1 every
 * m_FlickerInterval seconds. The colour's other channels are left to the caller. Reset jumps
 * straight to the current state, without a fade. It starts off.
 */
using UnityEngine;

public class SpriteAlphaFlickering : MonoBehaviour
{
    [SerializeField]
    protected float m_MinAlpha = 0.7f;
    [SerializeField]
    protected float m_FlickerInterval = 0.1f;
    [SerializeField]
    protected float m_FadeTime = 0.5f;

    protected bool m_On;
    protected float m_Level;
    protected float m_Flicker = 1f;
    protected float m_Timer;

    public void SetOn(bool on)
    {
        m_On = on;
    }

    public void Reset()
    {
        m_Level = m_On ? 1f : 0f;
        Apply();
    }

    protected void Update()
    {
        float step = m_FadeTime > 0f ? Time.deltaTime / m_FadeTime : 1f;
        m_Level = Mathf.MoveTowards(m_Level, m_On ? 1f : 0f, step);

        m_Timer -= Time.deltaTime;
        if (m_Timer <= 0f)
        {
            m_Timer = m_FlickerInterval;
            m_Flicker = Random.Range(m_MinAlpha, 1f);
        }

        Apply();
    }

    protected void Apply()
    {
        SpriteRenderer r = GetComponent<SpriteRenderer>();
        if (r != null)
        {
            Color c = r.color;
            c.a = m_Level * m_Flicker;
            r.color = c;
        }
    }
}
