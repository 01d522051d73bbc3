/*
 * Makes a spot pulse. Update advances a sine at 1 to 1.99 radians per second from a random phase,
 * then asks Putos to rebuild its scale, which calls CalcScale.
 */
using UnityEngine;

public class PutosSpriteHearts : PutosSpriteUpdateBase
{
    protected float m_Scale = 1;

    protected Vector3 m_InitialScale;

    protected float m_Speed;
    protected float m_Time;

    public override void Init(Putos p)
    {
        m_InitialScale = p.transform.localScale;
        m_Time = Random.Range(0, 100000) / 1000f;
        m_Speed = Random.Range(0, 100) / 100f + 1;
    }

    public override void Destruct(Putos p)
    {
        p.transform.localScale = m_InitialScale;
    }

    public override void Update(Putos p)
    {
        m_Time += m_Speed*Time.deltaTime;
        // The factor swings between 0.5 and 1.
        m_Scale = 0.75f + 0.25f * Mathf.Sin(m_Time);
        p.RefreshScale();
    }

    public override Vector3 CalcScale(Vector3 s)
    {
        return m_Scale * s;
    }
}
