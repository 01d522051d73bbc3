/*
 * Cross-fades the body over 0.4 s: "Lay" and "Fly" play as named, and every other request falls
 * back to "Idle".
 */
using UnityEngine;


public class BodyAnimator : InteractableObject
{
    [SerializeField]
    protected Animation m_Animation;

    public virtual void SetMainAnimation(string animation)
    {
        if(animation == "Lay" || animation == "Fly")
            m_Animation.CrossFade(animation, 0.4f);
        else
            m_Animation.CrossFade("Idle", 0.4f);
    }
}
