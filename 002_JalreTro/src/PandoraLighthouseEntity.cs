/*
 * Fades a lighthouse light shape in or out. Enable sets the fade direction and shows the renderers
 * at once when turning on. FixedUpdate moves alpha toward its target, hides the renderers once
 * alpha reaches 0, and stops at either end.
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
public class PandoraLighthouseEntity : AdvancedMonoBehaviour
{
    protected float m_Alpha;
    protected float m_AlphaDirection;
    protected Color m_Color;

    public void Enable(bool e)
    {
        m_AlphaDirection = (e ? 1f : (-1f));
        if (e)
        {
            RunChilds<MeshRenderer>(delegate (MeshRenderer r)
            {
                r.enabled = true;
            });
        }
    }

    public void SetColor(Color color)
    {
        m_Color = color;
        PassColor();
    }

    protected void PassColor()
    {
        Color c = m_Color;
        c.a = m_Alpha;
        RunChilds<MeshRenderer>(delegate (MeshRenderer r)
        {
            // Assigning through material gives each renderer its own material instance instead of
            // changing the shared one.
            r.material.color = c;
        });
    }

    private void FixedUpdate()
    {
        if (m_AlphaDirection == 0f)
        {
            return;
        }
        // Alpha changes by 2 per second. With 0.02 second steps that is 0.04 per step, so a full
        // fade takes 25 steps, or half a second.
        m_Alpha = Mathf.Clamp01(m_Alpha + m_AlphaDirection * 2f * Time.fixedDeltaTime);
        if (m_Alpha < 0.01f)
        {
            m_Alpha = 0f;
            m_AlphaDirection = 0f;
            RunChilds<MeshRenderer>(delegate (MeshRenderer r)
            {
                r.enabled = false;
            });
        }
        else if (m_Alpha > 0.99f)
        {
            m_Alpha = 1f;
            m_AlphaDirection = 0f;
        }
        PassColor();
    }
}
