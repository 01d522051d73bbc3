/*
 * When released from a holder, the character returns to its normal main animation.
 */
using UnityEngine;

public class PrimitiveCharacterSnapper : CharacterSnapper
{
	public override void OnReleased(SnapperHolder sh)
	{
		base.OnReleased(sh);

		Run((PrimitiveCharacterAnimator a) =>
		{
			a.SetMainAnimation(a.GetNormalAnimation());
		});
	}
}
