/*
 * A press freezes the "ChickenRotate" animation by setting its speed to 0, and releasing restores
 * speed 1.
 */
using UnityEngine;

public class ChickenAnimationHandle : InteractableObject
{
    [SerializeField]
    protected Animation m_Animation;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);
        m_Animation["ChickenRotate"].speed = 0;
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);
        m_Animation["ChickenRotate"].speed = 1;
    }
}
