/*
 * Sets the default clip of an Animation to a fraction f of its length instead of playing it. SetF
 * moves the clip time there and keeps the component enabled until the end of the frame so the pose
 * is sampled, then disables it. OnEnable re-applies the stored fraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptiMomentFactorAnimation : OptiAnimationBase {

    [SerializeField]
    protected Animation m_Animation;
    protected float m_LengthMul = 0.999f;
    protected float m_F;


    protected void Awake() {
        var name = m_Animation.clip.name;
        m_Animation[name].speed = 0;
        m_Animation.enabled = false;
    }
    public float GetF() {
        return m_F;
    }
    public void SetF(float f) {
        StopAllCoroutines();
        m_F = f;
        m_Animation.enabled = true;
        m_Animation.Play();
        var name = m_Animation.clip.name;
        // The 0.999 factor keeps the time just short of the end; for example, f 0.5 on a 2 s clip
        // gives 0.999 s.
        m_Animation[name].time = m_LengthMul * m_Animation[name].length * f;
        StartCoroutine(WaitDisable());
    }
    protected override void OnEnable() {
        SetF(m_F);
    }
    protected IEnumerator WaitDisable() {
        yield return new WaitForEndOfFrame();
        m_Animation.enabled = false;
    }
}
