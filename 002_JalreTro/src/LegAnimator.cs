/*
 * Cross-fades the named leg animation over 0.4 s, without filtering the name.
 */
using UnityEngine;


public class LegAnimator : InteractableObject
{
    [SerializeField]
    protected Animation m_Animation;

    public virtual void SetMainAnimation(string animation)
    {
        m_Animation.CrossFade(animation, 0.4f);
    }
}
