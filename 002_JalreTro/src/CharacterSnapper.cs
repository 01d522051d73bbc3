/// <summary>
/// Decides whether a character may be snapped onto a holder, then keeps its animation and decision
/// flags in step while it stays snapped. Snapping is refused while the character is busy with
/// stilts, juggling, a two-handed body item, fakir or instrument actions. The Snapped flag set here
/// is what CharacterTriggerBody checks to refuse body mounts.
/// </summary>
public class CharacterSnapper : Snapper
{
	public override bool CanBeSnapped(SnapperHolder sh)
	{
		bool canBeSnapped = base.CanBeSnapped(sh);
		
		if (!canBeSnapped)
			return false;

		// Characters without a BehaviourDecisionBase have no busy states, so only the base check
		// applies. A missing decision type counts as off.
		BehaviourDecisionBase bdb = GetParentObject().GetComponent<BehaviourDecisionBase>();
		if (bdb == null)
			return true;
		
		if (bdb.Get<WalkingStiltsDecisionType>() != null && 
		    bdb.Get<WalkingStiltsDecisionType>().IsOn())
			return false;
		if (bdb.Get<JugglingBallsDecisionType>() != null && 
		    bdb.Get<JugglingBallsDecisionType>().IsOn())
			return false;
		if (bdb.Get<BothHandsDecisionType>() != null && 
		    bdb.Get<BothHandsDecisionType>().IsOn())
			return false;
		if (bdb.Get<FakirDecisionType>() != null && 
		    bdb.Get<FakirDecisionType>().IsOn())
			return false;
		if (bdb.Get<InstrumentDecisionType>() != null && 
		    bdb.Get<InstrumentDecisionType>().IsOn())
			return false;

		return true;
	}

	protected string GetAnimationName(SnapperHolder snapperHolder)
	{
		if (snapperHolder is SnapperHolderAnimation)
			return ((SnapperHolderAnimation) snapperHolder).GetStateName();

		return "Idle";
	}

	public override void OnSnappedSilent(SnapperHolder snapperHolder)
	{
		base.OnSnappedSilent(snapperHolder);

		Run<CharacterAnimator>((CharacterAnimator a) => {a.SetMainAnimation(GetAnimationName(snapperHolder)); });
		
		var bdc = GetParentObject().GetComponent<BehaviourDecisionBase>();
		if(bdc != null)
			bdc.Get<SnappedDecisionType>().SetOn(true);
	}

	public override void OnReleased(SnapperHolder sh)
	{
		base.OnReleased(sh);
		var bdc = GetParentObject().GetComponent<BehaviourDecisionBase>();
		if(bdc != null)
			bdc.Get<SnappedDecisionType>().SetOn(false);
	}
}
