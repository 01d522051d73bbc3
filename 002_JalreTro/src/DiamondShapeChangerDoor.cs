/*
 * Two-state door for the shape changer: each state change plays the matching animation and enables
 * exactly one of two colliders, the open one while off and the close one while on.
 */
using UnityEngine;

public class DiamondShapeChangerDoor : Simple2StatesObject
{
    [SerializeField] protected OptiTwoStateAnimationController m_Animation;
    [SerializeField] protected PhysicsSingleCircle m_ColliderOpen;
    [SerializeField] protected PhysicsSingleCircle m_ColliderClose;

    public void ToggleOn()
    {
        SetOn(!m_On, false);
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);
        m_Animation.Play(on, silent);
        m_ColliderOpen.EnableBy(!on, GetHashCode().ToString());
        m_ColliderClose.EnableBy(on, GetHashCode().ToString());
    }
}
