/*
 * Base class for tappable map colliders. A press shrinks an optional scale transform to the
 * minimum scale, and a release springs it back to the maximum scale and then runs the subclass's
 * Do action. Presses made over UI elements are ignored, and leaving the collider cancels the press
 * without acting.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapClickCollider : AdvancedMonoBehaviour
{
	[SerializeField]
	protected Transform m_ScaleTransform;

	[SerializeField]
	protected float m_MinScale;

	[SerializeField]
	protected float m_MaxScale;

	protected bool m_Pressed;

	protected virtual void Awake()
	{
		if (m_ScaleTransform != null)
		{
			m_ScaleTransform.localScale = m_MaxScale * Vector3.one;
		}
	}

	protected void OnMouseDown()
	{
		// When no EventSystem exists, the press is ignored as well.
		if (EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject())
		{
			Press();
		}
	}

	protected void OnMouseUp()
	{
		// Do runs only when the press began on this collider and was not cancelled by the pointer
		// leaving it.
		if (m_Pressed)
		{
			UnPress();
			Do();
		}
	}

	protected void OnMouseExit()
	{
		UnPress();
	}

	protected virtual void Do()
	{
	}

	public virtual void UnPress()
	{
		if (m_Pressed)
		{
			m_Pressed = false;
			if (m_ScaleTransform != null)
			{
				TweenAdaptive.Begin(m_ScaleTransform).DontUseAdaptivity().LocalScale(m_MaxScale * Vector3.one, 0.2f, true)
					.Go();
			}
		}
	}

	protected virtual void Press()
	{
		m_Pressed = true;
		if (m_ScaleTransform != null)
		{
			TweenAdaptive.Begin(m_ScaleTransform).DontUseAdaptivity().LocalScale(m_MinScale * Vector3.one, 0.1f, true)
				.Go();
		}
	}
}
