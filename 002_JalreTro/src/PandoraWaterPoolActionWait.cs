/*
 * Runs the water pool during an enigma button sequence. Opening resets the shader filter to full,
 * replays the pool animation, turns on the particle systems and resumes a looping river sound.
 * Closing hides the particles and pauses the sound, while Update fades the filter during the close
 * wait. Finalized puts the animation back and hides the particles.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class PandoraWaterPoolActionWait : EnigmaButtonActionWait
{
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animation;
    [SerializeField]
    protected Transform[] m_FilteredTransforms;
    [SerializeField]
    protected Transform m_ParticlesTransform;
    protected float m_Filter;
    protected List<ParticleSystem> m_Systems;
    private AudioElement m_RiverSound;

    public override void Start()
    {
        base.Start();
        if (m_RiverSound == null)
        {
            // Created only if not already present. StartOpen and StartClose only pause or resume
            // it.
            m_RiverSound = SoundManager.Instance.CreateAudioLoop(PandoraSounds.WaterRun, base.transform, true);
        }
    }

    public override void PostLoad(bool e)
    {
        base.PostLoad(e);
        m_Animation.Play(e, true);
        m_Filter = 1f;
        SetFilter(m_Filter);
    }

    public override void StartOpen()
    {
        base.StartOpen();
        m_Filter = 1f;
        SetFilter(m_Filter);
        m_Animation.Play(false, true);
        m_Animation.Play(true);
        SetParticles(true);
        m_RiverSound.Pause(false);
    }

    public override void StartClose()
    {
        base.StartClose();
        SetParticles(false);
        m_RiverSound.Pause(true);
    }

    protected override void Finalized()
    {
        base.Finalized();
        m_Animation.Play(false, true);
        SetParticles(false);
    }

    protected void SetFilter(float f)
    {
        // Inverts f, snaps values near 0 or 1 to the ends, and maps the rest into 0.733 to about
        // 0.887. For example, m_Filter 0.5 becomes 0.5, then 0.733 + 0.5 * 0.154 = 0.81.
        f = 1f - f;
        if (f < 0.001f)
        {
            f = 0f;
        }
        else
        {
            if (f > 0.999f)
            {
                f = 1f;
            }
            else
            {
                f = 0.733f + f * 0.15400004f;
            }
        }
        Transform[] filteredTransforms = m_FilteredTransforms;
        foreach (Transform obj in filteredTransforms)
        {
            AdvancedMonoBehaviour.StaticRunChilds<MeshRenderer>(obj, delegate (MeshRenderer r)
            {
                // Writing sharedMaterial changes the value for every renderer that uses these
                // materials.
                r.sharedMaterial.SetFloat("_Filter", f);
            });
        }
    }

    protected void SetParticles(bool e)
    {
        // The particle systems are gathered once on first use and cached.
        if (m_Systems == null)
        {
            m_Systems = new List<ParticleSystem>();
            AdvancedMonoBehaviour.StaticRunChilds<ParticleSystem>(m_ParticlesTransform, delegate (ParticleSystem p)
            {
                m_Systems.Add(p);
            });
        }
        foreach (ParticleSystem m_System in m_Systems)
        {
            m_System.gameObject.SetActive(e);
        }
    }

    protected void Update()
    {
        if (m_AnimationWaiting)
        {
            // At 2 per second the filter falls from 1 to 0 in half a second while
            // m_AnimationWaiting holds. It is not clamped, and SetFilter maps values below 0 to 1.
            m_Filter -= 2f * Time.deltaTime;
            SetFilter(m_Filter);
        }
    }
}
