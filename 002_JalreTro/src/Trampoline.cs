/*
 * A trampoline holder gives each snapped character a random jump type and plays its net animation
 * when clicked while empty.
 */
using UnityEngine;
using System;

public class Trampoline : SnapperHolderAnimation
{
	[SerializeField]
	protected Animation m_NetAnimation;

	protected override void Init()
	{
		base.Init();
	}

	public override void Snap(Snapper snapper)
	{
		base.Snap(snapper);

		// Random.Range with ints excludes the upper bound, so the type is 0, 1 or 2.
		m_SnappedCharacter.GetComponent<CharacterAnimator>().SetTrampolineJumpType(UnityEngine.Random.Range(0, 3));
	}

	public void PlayAnimation()
	{
		m_NetAnimation.Play();
	}

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		if (GetAnySnappedSnapper() != null)
			return;

		base.ActionDown(mousePosition, index);

		m_NetAnimation.Play();
	}
}
