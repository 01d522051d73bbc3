/*
 * Shows a hint while the object is held down and removes it on release, reset or disable. At most
 * one hint is alive at a time, because m_Hint is only replaced when it is null. HintsManager
 * creates the hint, and Forget finalizes its key.
 */
using UnityEngine;

public class DynamicHint : InteractableObject
{
	[SerializeField] protected string m_HintPrefab;
	[SerializeField] protected string m_HintKey;
	[SerializeField] protected Transform m_Destination;
	[SerializeField] protected string m_DependantWorld;
	[SerializeField] protected Transform m_Center;
	[SerializeField] protected float m_Scale = 1.4f;

	protected HintEntity m_Hint;

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		// A second press while the hint is still alive does nothing.
		if (m_Hint == null)
		{

			// The hint is skipped while the current world equals m_DependantWorld.
			if (World.Instance.GetWorld() != m_DependantWorld)
			{
				// Without an explicit center, the hint is anchored to the parent object's
				// transform.
				Transform center = m_Center;
				if (center == null)
				{
					center = GetParentObject().transform;
				}
				if (center != null)
				{
					m_Hint = HintsManager.Instance.StartHint(m_Destination, center, m_HintPrefab, m_HintKey, 0, m_Scale);
				}
			}
		}
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);
		if (m_Hint != null)
		{
			m_Hint.Stop();
			m_Hint = null;
		}
	}

	public override void ResetState()
	{
		base.ResetState();
		if (m_Hint != null)
		{
			m_Hint.Stop();
			m_Hint = null;
		}
	}

	protected void OnDisable()
	{
		if (m_Hint != null)
		{
			m_Hint.Stop();
			m_Hint = null;
		}
	}

	public void Forget()
	{
		HintsManager.Instance.FinalizeKey(m_HintKey);
	}
}
