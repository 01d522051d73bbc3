/*
 * DoImpuls pushes the atom's Position along m_Direction on each fixed step. The push stays at full
 * strength while m_Time counts down, then fades by 4 per second over about 0.25 s. DoImpuls does
 * not reset m_Time.
 */
using UnityEngine;

public class VerletImpuls : MonoBehaviour
{
    [SerializeField]
    protected Vector2 m_Direction;
    [SerializeField]
    protected float m_Time;
    
    protected float m_Impuls;

    public void DoImpuls()
    {
        m_Impuls = 1f;
    }
    public void SetTime(float time)
    {
        m_Time = time;
    }
    protected void FixedUpdate()
    {
        if (m_Impuls > 0)
        {
            GetComponent<VerletAtom>().Position += m_Direction * m_Impuls;
            if (m_Time < 0f)
            {
                m_Impuls -= 4 * Time.fixedDeltaTime;
            }
            else
            {
                m_Time -= Time.deltaTime;
            }
        }
    }
}
