/*
 * Forwards renderer visibility changes on this object to the linked character animator, so it can
 * stop animating while unseen.
 */
using UnityEngine;

public class OptiCharacterAnimationPass : MonoBehaviour {
    [SerializeField]
    public OptiCharacterAnimator m_Animator;
    
    protected void OnBecameVisible() {
        m_Animator.EnableByVusuality(true);
    }
    protected void OnBecameInvisible() {
        m_Animator.EnableByVusuality(false);
    }

}
