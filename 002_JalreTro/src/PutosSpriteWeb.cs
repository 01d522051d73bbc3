/*
 * Makes a spot twitch. It alternates a random wait of 0 to about 12 seconds with 0.3 s of jitter,
 * during which each frame places the spot 0.012 units from its starting local position in a random
 * direction.
 */
using UnityEngine;

public class PutosSpriteWeb : PutosSpriteUpdateBase
{
    protected bool m_Waiting;

    protected Vector3 m_InitialPosition;
    protected float m_Time;
    
    public override void Init(Putos p)
    {
        m_InitialPosition = p.transform.localPosition;
        GenerateTime();
    }

    protected void GenerateTime()
    {
        m_Waiting = true;
        m_Time = Random.Range(0, 1000) / 1000f*12;
    }

    public override void Destruct(Putos p)
    {
        p.transform.localPosition = m_InitialPosition;
    }

    public override void Update(Putos p)
    {
        m_Time -= Time.deltaTime;
        if (m_Time < 0)
        {
            m_Waiting = !m_Waiting;
            if (m_Waiting)
                GenerateTime();
            else
                m_Time = 0.3f;
        }

        if (!m_Waiting)
        {
            Vector2 offset = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            offset.Normalize();
            // After a jitter phase ends, the last offset stays until the next phase, or until
            // Destruct restores the position.
            p.transform.localPosition = m_InitialPosition + 0.012f * ((Vector3)offset);
        }
    }
}
