/*
 * Spins a spot steadily. Init keeps its rotation and picks a start angle from 0 to about 100
 * degrees, Update adds 30 degrees per second, and Destruct restores the rotation.
 */
using UnityEngine;

public class PutosSpriteEyes : PutosSpriteUpdateBase
{
    protected Vector3 m_InitialRotation;

    protected float m_RotationTime;
    
    public override void Init(Putos p)
    {
        m_InitialRotation = p.transform.localEulerAngles;
        m_RotationTime = Random.Range(0, 100000)/1000f;
    }

    public override void Destruct(Putos p)
    {
        p.transform.localEulerAngles = m_InitialRotation;
    }

    public override void Update(Putos p)
    {
        m_RotationTime += 30 * Time.deltaTime;
        p.transform.localEulerAngles = m_InitialRotation+new Vector3(0,0,m_RotationTime);
    }
}
