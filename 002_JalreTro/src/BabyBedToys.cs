/*
 * Spinning toy mobile: horizontal drag sets the spin speed per step, and after release the spin
 * decays towards a slow idle speed. A looping sound plays only at speeds of 0.25 degrees per step
 * or more, with volume scaled by speed.
 */
using UnityEngine;


	
public class BabyBedToys : InteractableObject
{
    [SerializeField]
    protected Transform m_Rotator;
    [SerializeField]
    protected SoundType m_Sound;
    protected Vector3 m_Position;
    /// <summary>
    /// Degrees added to Z rotation per step; its sign is the spin direction.
    /// </summary>
    protected float m_Dif;
    protected AudioElement m_Audio;
    /// <summary>
    /// Speed the spin never decays below, and the value it starts at after Init.
    /// </summary>
    protected float m_IdleSpeed = 0.2f;

    protected override void Init()
    {
        base.Init();
        m_Dif = m_IdleSpeed;
        m_Audio = SoundManager.Instance.CreateAudioLoop(m_Sound, transform, true);
    }	

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Position = mousePosition;
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        base.ActionStay(mousePosition);
        var delta = (mousePosition - m_Position);
        m_Position = mousePosition;
        // A drag of 0.1 units in x gives 6 degrees per step. The cap is 20 degrees, reached at
        // about 0.333 units.
        m_Dif = Mathf.Sign(delta.x) * Mathf.Clamp(Mathf.Abs(delta.x) * 60f, 0f, 20f);
        var rotation = m_Rotator.localEulerAngles;
        rotation.z += m_Dif;
        m_Rotator.localEulerAngles = rotation;
        UpdateMade(m_Dif);
    }

    protected void Update()
    {
        if(!m_Pressed)
        {
            if(m_Dif > m_IdleSpeed)
            {
                // 0.975 per 1/60 s at any frame rate. The result never drops below idle speed.
                m_Dif = m_Dif * Mathf.Pow(0.975f, Time.deltaTime * 60f);
                m_Dif = Mathf.Max(m_Dif, m_IdleSpeed);
            }
            else if(m_Dif < -m_IdleSpeed)
            {
                // Negative spins decay faster (0.95) and stop at -0.2. Speeds already between -0.2
                // and 0.2 stay unchanged, so a drag ending at 0 leaves the toy still.
                m_Dif = m_Dif * Mathf.Pow(0.95f, Time.deltaTime * 60f);
                m_Dif = Mathf.Min(m_Dif, -m_IdleSpeed);
            }
            var rotation = m_Rotator.localEulerAngles;
            rotation.z += m_Dif;
            m_Rotator.localEulerAngles = rotation;
            UpdateMade(m_Dif);
        }
    }

    protected virtual void UpdateMade(float dif)
    {
        float threshold = 0.25f;
        // The sound is paused below 0.25, so idle speed is silent. Otherwise volume is speed *
        // 0.05; for example, 20 gives 1.0.
        bool active = Mathf.Abs(dif) < threshold;
        m_Audio.Pause(active);
        if(!active)
            m_Audio.SetParameter(new Volume(Mathf.Abs(dif) * 0.05f));
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Audio.Pause(true);
    }
}
