/*
 * Moves one stream piece along the parent HermiteSpriteStream's curve, raising the curve parameter
 * m_F by m_Speed per second from 0. Once m_F passes 1 it tells the parent it has arrived, shows
 * m_InObject, and destroys itself after m_DestroyTime. Init must run before the first Update,
 * because Update reads m_Parent. Stop turns off emission, removes sprites and shrinks the trails,
 * so the piece fades out instead of vanishing.
 */
using System;
using UnityEngine;

public class HermiteSpriteStreamEntity : AdvancedMonoBehaviour
{
	[SerializeField]
	protected float m_DestroyTime = 0.5f;

	[SerializeField]
	protected GameObject m_OutObject;

	[SerializeField]
	protected GameObject m_InObject;

	[SerializeField]
	protected float m_Speed = 1f;

	/// <summary>
	/// Curve parameter, starting at 0, so Init places the piece at the stream's start.
	/// </summary>
	protected float m_F;

	protected HermiteSpriteStream m_Parent;

	protected bool m_ParentSent;

	protected bool m_Stoping;

	protected float m_TrailWidth = 1f;

	public virtual void Init(HermiteSpriteStream stream)
	{
		m_Parent = stream;
		base.transform.position = m_Parent.GetPosition(m_F);
		if (m_OutObject != null)
		{
			m_OutObject.transform.parent = base.transform.parent;
			m_OutObject.transform.position = m_Parent.GetOutPosition().SetZ(m_OutObject.transform.position.z);
		}
		if (m_InObject != null)
		{
			m_InObject.SetActive(false);
		}
		// Saves the trail width so Stop can shrink it from there; with several trails, the last
		// one visited wins.
		RunChilds(delegate(TrailRenderer t)
		{
			m_TrailWidth = t.startWidth;
		});
	}

	public virtual void Stop()
	{
		m_Stoping = true;
		RunChilds(delegate(ParticleSystem p)
		{
			p.EnableEmission(false);
		});
		RunChilds(delegate(SpriteRenderer p)
		{
			// Destroys only the SpriteRenderer components, not the objects that hold them.
			UnityEngine.Object.Destroy(p);
		});
		if (m_OutObject != null)
		{
			StaticRunChilds(m_OutObject.transform, delegate(ParticleSystem p)
			{
				p.EnableEmission(false);
			});
		}
	}

	protected virtual void Update()
	{
		// The test uses <=, so movement runs one frame past 1: at m_Speed 1 with 0.02 s frames,
		// m_F reaches about 1.02 before the arrival branch runs.
		if (m_F <= 1f)
		{
			m_F += m_Speed * Time.deltaTime;
			base.transform.position = m_Parent.GetPosition(m_F);
		}
		else
		{
			m_DestroyTime -= Time.deltaTime;
			if (!m_ParentSent)
			{
				if (!m_Stoping)
				{
					// m_ParentSent limits the arrival report (value 2) to one; a stopping piece
					// sends none.
					m_Parent.EntityReached(2f);
				}
				if (m_InObject != null && !m_Stoping)
				{
					m_InObject.SetActive(true);
				}
				m_ParentSent = true;
			}
			if (m_DestroyTime <= 0f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		if (m_Stoping)
		{
			// The trail shrinks by 1 per second, clamped to [0,1], so a width of 1 fades out in
			// one second.
			m_TrailWidth = Mathf.Clamp(m_TrailWidth - Time.deltaTime, 0f, 1f);
			RunChilds(delegate(TrailRenderer t)
			{
				t.endWidth = m_TrailWidth;
				t.startWidth = m_TrailWidth;
			});
		}
	}
}
