/*
 * A wall that the drill machine drills through into a hidden room. Each Drill call adds a frame
 * of drilling; after m_DrillTime seconds the wall goes, the room shows and the room stays open.
 * The open flag is the saved state; a reset closes the room again.
 */
using UnityEngine;

public class DiamondsSecretRoom : InteractableObject
{
    [SerializeField] protected float m_DrillTime = 3f;
    [SerializeField] protected GameObject m_Wall;
    [SerializeField] protected GameObject m_Room;
    [SerializeField] protected ParticleSystem m_OpenParticles;

    protected float m_Drilled;
    protected bool m_On;

    public bool IsOn()
    {
        return m_On;
    }

    public void Drill()
    {
        if (!m_On)
        {
            m_Drilled += Time.deltaTime;
            if (m_Drilled >= m_DrillTime)
            {
                SetOn(true);
                if (m_OpenParticles != null)
                    m_OpenParticles.Play();
            }
        }
    }

    protected void SetOn(bool on)
    {
        m_On = on;
        if (m_Wall != null)
            m_Wall.SetActive(!on);
        if (m_Room != null)
            m_Room.SetActive(on);
    }

    public override StateMicroSaveData GetState()
    {
        return m_On ? new BoolMicroSaveData() { ValueB = true } : null;
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        if (data is BoolMicroSaveData)
            SetOn(((BoolMicroSaveData)data).ValueB);
    }

    public override void ResetState()
    {
        base.ResetState();
        m_Drilled = 0;
        SetOn(false);
    }
}
