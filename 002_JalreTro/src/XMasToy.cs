/*
 * A toy ball whose rotator runs only while the toy is dynamic. On every switch it gets a 0.3 pause
 * and its rotation is reset to zero.
 */
using UnityEngine;

public class XMasToy : CatBall
{
    [SerializeField]
    protected TwoTransformsRotator m_Rotator;

    protected override void SetDynamic(bool d)
    {
        base.SetDynamic(d);
        m_Rotator.enabled = d;
        m_Rotator.SetTimePause(0.3f);
        m_Rotator.transform.localEulerAngles = Vector3.zero;
    }
}
