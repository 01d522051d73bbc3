/*
 * Hair particle controller for one brush type. SetColors applies a start-color range, with c as
 * the minimum and ca as the maximum, only when m_Colorificable is set.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class HorseHairController : ParticlesController
{
    [SerializeField] protected DynamicBrushType m_Type;
    [SerializeField] protected bool m_Colorificable;

    public DynamicBrushType GetBrushType()
    {
        return m_Type;
    }

    public void SetColors(Color c, Color ca)
    {
        if (m_Colorificable)
        {
            this.Run<ParticleSystem>(delegate(ParticleSystem s)
            {
                s.SetStartColorMin(c);
                s.SetStartColorMax(ca);
            });
        }
    }
}
