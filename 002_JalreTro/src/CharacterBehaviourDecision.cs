/*
 * Decision set of a standard character. Actions are added in priority order: when several are on,
 * the first one here names the animation.
 */
using UnityEngine;

public class CharacterBehaviourDecision : BehaviourDecisionBase
{
    public CharacterBehaviourDecision()
    {
        Add(new CentralBehaviourDecisionType());
        Add(new SnappedDecisionType());
        Add(new LeftHandDecisionType());
        Add(new RightHandDecisionType());
        Add(new BowSpearDecisionType());
        Add(new InstrumentDecisionType());
        Add(new SnakeFluteDecisionType());
        Add(new ToyShakerDecisionType());
        Add(new JugglingBallsDecisionType());
        Add(new FakirDecisionType());
        Add(new WalkingStiltsDecisionType());
        Add(new BothHandsDecisionType());
        Add(new ChainedDecisionType());
        Add(new EmoteDecisionType());
        Add(new DrinkDecisionType());
        Add(new EatDecisionType());
        Add(new MagicSizeDecisionType());
    }
}
