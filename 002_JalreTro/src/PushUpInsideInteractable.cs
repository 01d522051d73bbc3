/*
 * A button that calls Do on release when the touch ends inside its click bodies, and that
 * shrinks while pressed if scaling is on. ActionDown enters the pressed state, ActionStay tracks
 * the touch leaving and re-entering, and ActionUp decides whether to fire. With
 * m_IgnoreChekingInside set, holding for 0.35 s fires Do early and releases the button, and the
 * later release does nothing.
 */
using UnityEngine;

public class PushUpInsideInteractable : InteractableObject
{
	[SerializeField] protected float m_MaxScale = 1;
	[SerializeField] protected float m_MinScale = 0.85f;

	[SerializeField] protected bool m_UseScaling;
	[SerializeField] protected bool m_SingleSystemicTouch;
	[SerializeField] protected bool m_IgnoreChekingInside;

	private bool m_Inside;
	private float m_TimePressed;

	protected override void Init()
	{
		if(m_UseScaling)
		{
			// A disabled TweenLocalScale is added only when none exists, so repeated Init calls do
			// not stack them.
			if(GetComponent<TweenLocalScale>() == null)
			{
				gameObject.AddComponent<TweenLocalScale> ().enabled = false;
			}
		}
	}

	public override void ActionDown(Vector3 mousePosition,int index)
	{
		base.ActionDown(mousePosition, index);

		TouchEnters(mousePosition);
		m_TimePressed = 0.0f;
	}

	public override void ActionStay(Vector3 mousePosition)
	{
		if(!m_IgnoreChekingInside)
		{
			RefreshInside(mousePosition); 
		}
		else
		{
			// m_TimePressed advances only in this mode. In normal mode it stays 0, so ActionUp
			// always runs its inside check.
			if(m_TimePressed < 0.35f)
			{
				m_TimePressed += Time.deltaTime;
				if(m_TimePressed >= 0.35f)
				{
					Do();
					TouchExits(Vector3.zero);
				}
			}
		}
	}

	void RefreshInside(Vector3 mousePosition)
	{
		bool inside = CalcIsInside(mousePosition);
		if(inside != m_Inside)
		{
			if(inside)
			{
				TouchEnters(mousePosition);
			}
			else
			{
				TouchExits(mousePosition);
			}
			m_Inside = inside;
		}
	}

	protected bool CalcIsInside (Vector3 mousePosition)
	{
		bool inside = false;

		// The touch counts as inside when any child body of Click type contains the point.
		// Other body types are skipped.
		RunChilds<PhysicsBody>(delegate(PhysicsBody b) {
			if(b.GetBodyType() == PhysicsBodyType.Click)
			{
				if(b.Collides(mousePosition))
				{
					inside = true;
				}
			}
		});
		return inside;
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);
		if(m_TimePressed < 0.35f)
		{
			RefreshInside(mousePosition);

			if(m_Inside || m_IgnoreChekingInside)
			{
				// With m_SingleSystemicTouch set, Do fires only when no touches remain. The
				// pressed look is released either way.
				if(!m_SingleSystemicTouch || InputProcess.Instance.GetTouchCount() == 0)
				{
					Do();
				}

				TouchExits(mousePosition);
			}
		}
	}

	protected virtual void TouchEnters (Vector3 mousePosition)
	{
		m_Inside = true;

		if(m_UseScaling)
		{
			TweenLocalScale.Begin (gameObject, 0.1f, m_MinScale * Vector3.one);
		}
	}

	protected virtual void TouchExits (Vector3 mousePosition)
	{
		m_Inside = false;

		if(m_UseScaling)
		{
			TweenLocalScale.Begin (gameObject, 0.1f, m_MaxScale * Vector3.one);
		}
	}

	public override void ResetState()
	{
		base.ResetState();

		m_Inside = false;

		if(m_UseScaling)
		{
			transform.localScale = m_MaxScale * Vector3.one;
		}
	}

	public virtual void Do()
	{
		
	}
}
