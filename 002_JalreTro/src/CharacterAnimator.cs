/*
 * Plays a character's animations on its Animator. The main animation is a state played by name
 * (subclasses map names to bools or clips instead); the second animations are layers such as
 * "LeftArm"/"RightArm" blended by weight, found by name in m_Layers (the controller's layers in
 * order); the "Distortion" layer gives dwarf proportions; the trampoline jump type is an integer
 * parameter. Everything is remembered and played again in OnEnable, since an Animator forgets its
 * state while disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimator : CharacterAnimatorBase
{
    [SerializeField]
    protected string[] m_Layers = { "Base Layer", "LeftArm", "RightArm", "Distortion" };

    protected string m_LastAnimationName = string.Empty;
    protected Dictionary<string, float> m_LayerWeights = new Dictionary<string, float>();
    protected int m_TrampolineJumpType = -1;

    /// <summary>
    /// Empty names and the name already playing are ignored. While the Animator is not running
    /// only the name is stored.
    /// </summary>
    public virtual void SetMainAnimation(string animation)
    {
        if (!string.IsNullOrEmpty(animation) && animation != m_LastAnimationName)
        {
            m_LastAnimationName = animation;
            if (IsAnimatorReady())
                m_Animator.Play(animation);
        }
    }

    public void AddSecondAnimation(string layer, float weight)
    {
        m_LayerWeights[layer] = weight;
        ApplyLayer(layer, weight);
    }

    public void EnableDistortionLayer(bool e)
    {
        AddSecondAnimation("Distortion", e ? 1f : 0f);
    }

    public void SetTrampolineJumpType(int type)
    {
        m_TrampolineJumpType = type;
        if (IsAnimatorReady())
            m_Animator.SetInteger("TrampolineJumpType", type);
    }

    /// <summary>
    /// Clears the stored name so that SetMainAnimation, including subclass versions, plays it
    /// again, then restores layers and parameters.
    /// </summary>
    protected virtual void OnEnable()
    {
        string animation = m_LastAnimationName;
        m_LastAnimationName = string.Empty;
        SetMainAnimation(animation);

        foreach (var l in m_LayerWeights)
            ApplyLayer(l.Key, l.Value);

        if (m_TrampolineJumpType >= 0 && IsAnimatorReady())
            m_Animator.SetInteger("TrampolineJumpType", m_TrampolineJumpType);
    }

    protected void ApplyLayer(string layer, float weight)
    {
        if (IsAnimatorReady())
        {
            int index = System.Array.IndexOf(m_Layers, layer);
            if (index > 0)
                m_Animator.SetLayerWeight(index, weight);
        }
    }
}
