/*
 * On while the character holds a toy shaker; it plays "ToyShaker".
 */
using UnityEngine;

public class ToyShakerDecisionType : BoolDecisionType
{
    public override string GetAnimation()
    {
        return m_On ? "ToyShaker" : null;
    }
}
