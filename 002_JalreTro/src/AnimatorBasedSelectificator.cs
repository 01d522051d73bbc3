/// <summary>
/// Gives animator-driven characters an "Idle" menu pose with OptiCharacterAnimator children
/// disabled, and re-enables those children for play.
/// </summary>
public class AnimatorBasedSelectificator : SelificatorBase
{
	public override void SetGui ()
	{
		this.Run<CharacterAnimator>(a =>
		{
			a.SetMainAnimation("Idle");
		});
		
		this.RunChilds<OptiCharacterAnimator>(c =>
		{
			c.EnableBySelector(false);
		});
		
		SetGuiUniversal();
	}

	public override void SetGame ()
	{
		this.RunChilds<OptiCharacterAnimator>(c =>
		{
			c.EnableBySelector(true);
		});
	
		SetGameUniversal();
	}
}
