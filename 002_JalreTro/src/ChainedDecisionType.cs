/*
 * On while a weight hangs on the character's leg; it plays "Chained".
 */
using UnityEngine;

public class ChainedDecisionType : BoolDecisionType
{
    public override string GetAnimation()
    {
        return m_On ? "Chained" : null;
    }
}
