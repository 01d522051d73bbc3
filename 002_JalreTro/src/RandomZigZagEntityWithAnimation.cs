/*
 * Zig-zag entity whose animation child object a hub can switch on and off.
 */
using UnityEngine;

public class RandomZigZagEntityWithAnimation : RandomZigZagEntity
{
    [SerializeField]
    protected Transform m_AnimationTransform;

    public void EnableAnimation(bool a)
    {
        m_AnimationTransform.gameObject.SetActive(a);
    }
}
