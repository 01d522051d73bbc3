/*
 * On while the character performs as a fakir; it plays "Fakir" and cannot be snapped.
 */
using UnityEngine;

public class FakirDecisionType : BoolDecisionType
{
    public override string GetAnimation()
    {
        return m_On ? "Fakir" : null;
    }
}
