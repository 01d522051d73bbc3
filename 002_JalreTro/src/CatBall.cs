/*
 * Pressing the ball shows it and turns on its verlet system, growing its scale toward 1. Releasing
 * shrinks it toward 0, and when it reaches 0 it is hidden and updates stop. After load it always
 * starts hidden.
 */
using UnityEngine;

public class CatBall : InteractableObject
{
	[SerializeField]
	protected Transform m_ScaleTransform;

	[SerializeField]
	protected DynamicVerletSystem m_System;

	protected float m_Scale;

	/// <summary>
	/// 1 grows the ball, 0 shrinks it, and -1, set once it is hidden, makes Update skip all work.
	/// </summary>
	protected int m_ScaleTarget;


	public void Run(bool a)
	{
		if (a)
		{
			SetDynamic(true);
		}
		
		m_ScaleTarget = a ? 1 : 0;

		m_System.SetActivity(a);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		Run(true);
    }

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);

		m_ScaleTarget = 0;
		m_System.SetActivity(false);
        Run(false);
    }

    protected void Update()
    {
		if (m_ScaleTarget >= 0)
		{
            // At 3 units per second, a full shrink from 1 to 0 takes about a third of a second.
            m_Scale = Mathf.MoveTowards(m_Scale, m_ScaleTarget, 3f * Time.deltaTime);

			if (m_Scale <= 0f)
			{
                SetDynamic(false);

				m_ScaleTarget = -1;
			}
			else
			{
                m_ScaleTransform.localScale = Mathf.Max(m_Scale, 0.05f) * Vector3.one;
			}
		}
    }

	protected virtual void SetDynamic(bool d)
	{
        m_ScaleTransform.gameObject.SetActive(d);
        
        m_System.SetActivity(d);

        if (d)
        {
            // The default state is loaded and the scale is set before motion is reset from the
            // internal positions.
            m_System.LoadDefaultState();

			m_Scale = Mathf.Max(m_Scale, 0.05f);
			m_ScaleTransform.localScale = m_Scale * Vector3.one;

            m_System.ResetMotionWithInternalPosition();
        }
		else
		{
            m_ScaleTransform.localScale = Vector3.zero;
        }
	}

	public override void PostLoad()
	{
		base.PostLoad();

        SetDynamic(false);
	}
}
