/*
 * Mount variants that add only an inspector field for an animation state name.
 */
using UnityEngine;

public class BodyMount : Mount
{
    [SerializeField]
    public string m_AnimationStateName;
}

public class AnimatingMount : BodyMount
{
}
