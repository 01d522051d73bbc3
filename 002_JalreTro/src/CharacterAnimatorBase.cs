/*
 * Base of the components that drive a character's Animator (m_Animator, taken from the object or
 * its children when not set). OptiCharacterAnimator sets the playback speed, and CharacterDragger
 * passes how hard the character is being shaken as the "DragX"/"DragY" parameters.
 */
using UnityEngine;

public class CharacterAnimatorBase : InteractableObject
{
    [SerializeField]
    protected Animator m_Animator;

    protected override void Awake()
    {
        base.Awake();
        if (m_Animator == null)
            m_Animator = GetComponentInChildren<Animator>();
    }

    public virtual void SetSpeed(float speed)
    {
        if (m_Animator != null)
            m_Animator.speed = speed;
    }

    public virtual void SetDragPower(Vector2 power)
    {
        if (IsAnimatorReady())
        {
            m_Animator.SetFloat("DragX", power.x);
            m_Animator.SetFloat("DragY", power.y);
        }
    }

    /// <summary>
    /// A disabled Animator ignores parameters, so callers keep their values and apply them later.
    /// </summary>
    protected bool IsAnimatorReady()
    {
        return m_Animator != null && m_Animator.isActiveAndEnabled;
    }
}
