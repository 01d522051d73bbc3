/*
 * Builds the eagle's set of decisions. It adds the two fly decision types and swaps the central
 * decision type for an eagle version. That version picks "Fly" when either fly type is on. When
 * idle it picks "Dancing" if MusicBandLogic reports the character dancing, and "Idle" otherwise.
 * Any exception while checking is swallowed, and the name chosen before it is kept.
 */
using UnityEngine;

public class EagleBehaviuorDecision : CharacterBehaviourDecision
{
    public EagleBehaviuorDecision():base()
    {
        Add(new SnapedFlyDecisionType());
        Add(new AirFlyDecisionType());

        // Removed first so that only one central decision type is registered.
        Remove<CentralBehaviourDecisionType>();
        Add(new EagleCentralBehaviourDecisionType());
    }
}

public class EagleCentralBehaviourDecisionType:CentralBehaviourDecisionType
{
    public override string GetAnimationForIdle()
    {
        string s = "Idle";
        try
        {
            CharacterBase character = m_Parent.GetComponent<CharacterBase>();

            // Fly takes priority over dancing; if either fly type is missing, the exception leaves
            // "Idle".
            if (m_Parent.Get<SnapedFlyDecisionType>().IsOn() || m_Parent.Get<AirFlyDecisionType>().IsOn())
            {
                s = "Fly";
            }
            else if(RegisterManager.Instance.GetComponent<MusicBandLogic>().IsDancing(character))
            {
                s = "Dancing";
            }
        }
        catch (System.Exception)
        {

        }
        return s;
    }

    public override string GetAnimationForDrag()
    {
        string s = "Idle";
        try
        {
            if (m_Parent.Get<SnapedFlyDecisionType>().IsOn() || m_Parent.Get<AirFlyDecisionType>().IsOn())
            {
                s = "Fly";
            }
        }
        catch (System.Exception)
        {

        }
        return s;
    }
}
