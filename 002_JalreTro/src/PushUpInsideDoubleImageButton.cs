/*
 * Adds an image swap to the press button. The pressed image shows while the touch is inside, and
 * the idle image shows otherwise and after a reset.
 */
using UnityEngine;

public class PushUpInsideDoubleImageButton : PushUpInsideInteractable
{
	[SerializeField] protected Transform m_IdleTransform;
	[SerializeField] protected Transform m_PressedTransform;

	protected override void TouchEnters(Vector3 mousePosition)
	{
		base.TouchEnters(mousePosition);

		// Either image may be left unassigned, because each one is checked separately.
		if(m_PressedTransform != null)
		{
			m_PressedTransform?.gameObject.SetActive(true); 
		}
		if(m_IdleTransform != null)
		{
			m_IdleTransform?.gameObject.SetActive(false);
		}
	}

	protected override void TouchExits(Vector3 mousePosition)
	{
		base.TouchExits(mousePosition);

		if(m_PressedTransform != null)
		{
			m_PressedTransform.gameObject.SetActive(false);
		}
		if(m_IdleTransform != null)
		{
			m_IdleTransform.gameObject.SetActive(true);
		}
	}

	public override void ResetState()
	{
		// A reset restores the idle look whatever the last touch was.
		base.ResetState();

		if(m_PressedTransform != null)
		{
			m_PressedTransform.gameObject.SetActive(false);
		}
		if(m_IdleTransform != null)
		{
			m_IdleTransform.gameObject.SetActive(true);
		}
	}
}
