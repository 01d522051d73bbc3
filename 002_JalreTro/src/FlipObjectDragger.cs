/*
 * Drags an object and mirrors its model along x to face the drag direction, with hysteresis so
 * small jitters do not flip it. SetFlip also mirrors the rider holder and refreshes the physics
 * bodies. GetState and ApplyState keep the facing in HorseDraggerMSD.
 */
using UnityEngine;

public class FlipObjectDragger : ObjectDragger
{
	[SerializeField] protected Transform m_CharacterSnapperHolderTransform;
	[SerializeField] protected Transform m_Model;
	[SerializeField] protected bool m_Invert;
	/// <summary>
	/// Only x is used, so storing a Vector2 drops z without effect.
	/// </summary>
	private Vector2 m_LastPosition;
	[SerializeField] protected float m_DirrectionChangeThreshold = 0.6f;

	protected bool m_Flip;
	public override void ActionDown(Vector3 mousePosition, int index)
	{
		m_LastPosition = transform.position;
		base.ActionDown(mousePosition, index);
	}

	public override void ActionStay(Vector3 mousePosition)
	{
		Vector3 p = transform.position;
		// Per-call x movement times 4. For example, a move from x 1.0 to 1.2 gives 0.8, which
		// passes the default 0.6, so only steps above 0.15 units count.
		float curVel = (p.x - m_LastPosition.x) * 4;
		m_LastPosition = p;

		// The facing changes only on a strong move opposite to the current one, so slow or
		// reversing drags keep the last facing.
		bool toFlip = m_Flip;
		if (!m_Flip && curVel > m_DirrectionChangeThreshold)
		{
			toFlip = true;
		}
		else if (m_Flip && curVel < -m_DirrectionChangeThreshold)
		{
			toFlip = false;
		}
		SetFlip(toFlip);

		base.ActionStay(mousePosition);
	}

	public bool GetFlip()
	{
		return m_Flip;
	}

	/// <summary>
	/// Unflipped gives scale sign +1 and flipped gives -1, with m_Invert swapping them. The
	/// magnitude of x is kept, and the work is skipped when the value does not change.
	/// </summary>
	public virtual void SetFlip(bool flip)
	{
		if (flip != m_Flip)
		{
			m_Flip = flip;
			float sign = m_Flip ? -1 : 1;
			if (m_Invert)
			{
				sign = -sign;
			}
			Vector3 ls = m_Model.localScale;
			ls.x = Mathf.Abs(ls.x) * sign;
			m_Model.localScale = ls;
			if (m_CharacterSnapperHolderTransform != null)
			{
				ls = m_CharacterSnapperHolderTransform.localScale;
				ls.x = Mathf.Abs(ls.x) * sign;
				m_CharacterSnapperHolderTransform.localScale = ls;
			}
			// Physics bodies are refreshed so their shapes follow the mirrored scale.
			RunChilds<PhysicsBody>(b => { b.Refresh(); });
		}
	}

	public override void ResetState()
	{
		SetFlip(false);
		m_LastPosition = Vector2.zero;
	}

	public override StateMicroSaveData GetState()
	{
		return new HorseDraggerMSD() { Flip = m_Flip };
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		// Save data of any other type is ignored.
		if (data is HorseDraggerMSD)
		{
			HorseDraggerMSD d = (HorseDraggerMSD)data;
			SetFlip(d.Flip);
		}
	}
}
