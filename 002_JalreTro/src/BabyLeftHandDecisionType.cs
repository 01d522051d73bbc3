/*
 * When switched on, forces every child hand trigger to drop whatever it holds.
 */
using UnityEngine;


public class BabyLeftHandDecisionType : LeftHandDecisionType
{
    public override void SetOn(bool e)
    {
        base.SetOn(e);

        if(e)
            m_Parent.RunChilds<CharacterTriggerHand, ObjectBase>(t => t.UnMountForcedAll());
    }
}
