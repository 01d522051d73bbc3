/*
 * Toggles a torch between lit and out on each tap. Lighting it turns on emission of every child
 * particle system except the smoke, tweens the glow to full scale and plays a sound. Putting it
 * out does the reverse and bursts the smoke. Only a lit torch writes state, so no record means
 * out; ResetState and ApplyState use the same toggle silently.
 */
using UnityEngine;

public class Torch : InteractableObject
{
    [SerializeField]
    protected Transform m_GlowParent;

    [SerializeField]
    protected SoundType m_FlamesSound;
    [SerializeField]
    protected SoundType m_OnSound;
    [SerializeField]
    protected SoundType m_OffSound;


    /// <summary>
    /// Found by child name in Init; when it is null, only the smoke burst is skipped.
    /// </summary>
    private Transform m_SmokeParticles;

    protected bool m_Flaming;

    protected override void Init()
    {
        m_SmokeParticles = transform.Find("GoOutParticle");
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        ToggleTorch(!m_Flaming, false);
    }

    void ToggleTorch(bool on, bool silent)
	{
        // Asking for the current state does nothing, so reset and restore never replay sounds or
        // tweens.
        if (m_Flaming != on)
        {
            m_Flaming = on;

            if (!silent)
            {
                SoundManager.Instance.CreateAudio(on ? m_OnSound : m_OffSound, 0, false, transform);
            }

            RunChilds<ParticleSystem>((p) => 
                {
                    // Smoke is left out here so it only plays as a one-shot when the flame goes
                    // out.
                    if (p.transform != m_SmokeParticles)
                    {
                        p.EnableEmission(on);
                    }
            });

            TweenLocalScale.Begin(m_GlowParent.gameObject, 0.5f, m_GlowParent.transform.localScale, on?Vector3.one:Vector3.zero, 0, UITweener.Method.EaseIn);
            if (!on && m_SmokeParticles != null)
            {
                m_SmokeParticles.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    public override StateMicroSaveData GetState()
    {
        if (m_Flaming)
        {
            return new TorchMicroSaveData()
            {
                Flame = m_Flaming
            };
        }
        // Null for an unlit torch; on load it then stays at its reset, unlit state.
        return null;
    }

    public override void ResetState()
    {
        ToggleTorch(false, true);
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        if (data is TorchMicroSaveData)
        {
            var tdata = (TorchMicroSaveData)data;
            ToggleTorch(tdata.Flame, true);
        }
    }
}
