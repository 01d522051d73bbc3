/*
 * Opens on press and closes on release, playing each transition of the two-state animation
 * non-silently. Other code can register a callback that runs when the animation ends.
 */
using UnityEngine;

/// <summary>
/// Анимация держателя феи-цветка - открывается при нажатии, закрывается при отпускании
/// </summary>
public class FlowerFairyHolderAnimation : VerletInteractableObject
{
	[SerializeField] protected OptiTwoStateAnimationController m_Animation;

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);
		Open();
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);
		Close();
	}

	public void Open()
	{
		m_Animation.Play(true, false);
	}
	
	public void Close()
	{
		m_Animation.Play(false, false);
	}
	
	public void SetAnimationEvent(OptiTwoStateAnimationDelegate del)
	{
		m_Animation.SetAnimationEndMethod(del);
	}
}
