/*
 * Fits a particle emitter to an object's width. SetWidth always sets the shape radius to half the
 * width. Depending on three flags, it also scales the first burst's count, the start size and the
 * start speed by width. Init only starts playback.
 */
using UnityEngine;

public class ParticleWidthByObjectBottom : MonoBehaviour
{
    [SerializeField] protected ParticleSystem m_Particles;
    [SerializeField] protected bool m_ControllSize = true;
    [SerializeField] protected bool m_ControllSpeed = true;
    [SerializeField] protected bool m_ControllEmission = true;

    [SerializeField] protected float m_EmissionMultiplicator = 16f;

    public void SetWidth(float width)
    {
        var shapeM = m_Particles.shape;
        shapeM.radius = width / 2f;

        if (m_ControllEmission == true)
        {
            SetEmmisionFactor(width);
        }
        if (m_ControllSize == true)
        {
            SetStartSize(width);
        }
        if (m_ControllSpeed == true)
        {
            SetStartSpeed(width);
        }
    }

    public void Init()
    {
        m_Particles.Play();
    }

    void SetEmmisionFactor(float width)
    {
        // Burst size grows linearly from 3; for example, width 1 with the multiplier 16 gives 19
        // particles.
        float emissionMultiplicator = 3 + width * m_EmissionMultiplicator;
        m_Particles.emission.SetBurst(0, new ParticleSystem.Burst(0f, emissionMultiplicator));
    }

    void SetStartSize(float width)
    {
        // Lerp clamps width / 2.4 to the range 0–1. For example, width 1.2 gives 0.225, so sizes
        // range from 0.1125 to 0.225; any width of 2.4 or more caps the maximum at 0.3.
        float dust = Mathf.Lerp(0.15f, 0.3f, width / 2.4f);
        var main = m_Particles.main;
        main.startSize = new ParticleSystem.MinMaxCurve(dust / 2f, dust);
    }

    void SetStartSpeed(float width)
    {
        // Uses the same clamped ratio. For example, width 1.2 gives 3, so start speeds range from
        // 1.5 to 3; widths of 2.4 or more cap at 4.
        float dust = Mathf.Lerp(2f, 4f, width / 2.4f);
        var main = m_Particles.main;
        main.startSpeed = new ParticleSystem.MinMaxCurve(dust / 2f, dust);
    }
}
