/*
 * Picks the harpy body animation from the snapped-fly flag and, when idle, from band dancing.
 */
using UnityEngine;


public class HarpyCentralBehaviourDecisionType : CentralBehaviourDecisionType
{
    public string GetBodyAnimationForIdle()
    {
        string animation = "Idle";

        // Any exception, such as a missing component or decision, leaves the result at "Idle".
        try
        {
            var character = m_Parent.GetComponent<CharacterBase>();
            // Fly takes priority, so a snapped harpy never reports "Dancing".
            if(m_Parent.Get<SnapedFlyDecisionType>().IsOn()) 
                animation = "Fly";
            else 
                if(RegisterManager.Instance.GetComponent<MusicBandLogic>().IsDancing(character)) 
                    animation = "Dancing";
        }
        catch(System.Exception)
        {

        }

        return animation;
    }

    public string GetBodyAnimationForDrag()
    {
        string animation = "Idle";

        try
        {
            if(m_Parent.Get<SnapedFlyDecisionType>().IsOn()) 
                animation = "Fly";
        }
        catch(System.Exception)
        {

        }

        return animation;
    }
}
