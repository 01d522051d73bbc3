/*
 * A tap that toggles a liquid stream on each press and, while open, tops up any liquid containers
 * touching its colliders every frame. Enter and exit events keep the set of touching containers.
 * SetPouring switches the stream object, the loop sound and the particles together. A single
 * coroutine does the filling, using the particles' start colour as the liquid colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterStream : InteractableObject 
{
	[SerializeField] protected SoundType m_LoopSoundType;
	[SerializeField] protected GameObject m_LiquidStream;
	[SerializeField] protected ParticleSystem m_Flow;

	protected LiquidParameters m_LiquidParameters = null;

	protected HashSet<LiquidContainer> m_Containers = new HashSet<LiquidContainer> ();

	protected bool m_IsOpen = false;
	protected AudioElement m_AudioLoop = null;

	protected override void Init ()
	{
		base.Init ();

		// The loop is created once here, and afterwards SetPouring only pauses or resumes it.
		m_AudioLoop = SoundManager.Instance.CreateAudioLoop (m_LoopSoundType.m_SoundEnum, transform);
	}

	public override void ActionDown (Vector3 mousePosition,int index)
	{
		base.ActionDown (mousePosition, index);
		TogglePouring ();
	}

	protected virtual void TogglePouring()
	{
		m_IsOpen = !m_IsOpen;

		SetPouring (m_IsOpen, false);

		StartFillIfNeeded ();
	}

	public void StartFillIfNeeded()
	{
		// Stopping first means at most one fill coroutine runs, even though SetPouring and
		// TogglePouring both call this method.
		StopAllCoroutines ();

		if(m_IsOpen)
		{
			StartCoroutine (FillLiquidContainerMethod ());
		}
	}

	protected virtual IEnumerator FillLiquidContainerMethod()
	{
		while(true)
		{
			Color color = m_Flow.main.startColor.color;

			foreach(LiquidContainer lC in m_Containers)
			{
				// Only containers that can take from a FoodSourceContainer, and whose fill rate is
				// below 100, are filled.
				if(lC.Parameters().m_CanTakeFrom.Contains (LiquidContainerType.FoodSourceContainer))
				{
					if(lC.GetLiquidFillRate() < 100)
					{
						// This adds roughly 500 units per second. At 0.016 s per frame, 8.0 plus
						// 0.5 truncates to 8.
						int newLevel = (int)(500f*Time.deltaTime + 0.5f);
						lC.ChangeLiquidLevel (newLevel, null, m_LiquidParameters, color);
					}
				}
			}
			yield return null;
		}
	}

	protected virtual void SetPouring(bool value, bool silent)
	{
		m_LiquidStream.SetActive (value);

		m_AudioLoop?.Pause (!value);

		if(value)
		{
			m_Flow.Play ();
			StartFillIfNeeded ();
		}
		else
		{
			m_Flow.Stop ();
			StopAllCoroutines ();
		}
	}

	public override StateMicroSaveData GetState ()
	{
		if(m_IsOpen)
		{
			// The record has no fields, so only its presence marks the tap as open. ApplyState
			// opens the tap without reading the record.
			return new StateMicroSaveData ();
		}
		return null;
	}

	public override void ResetState ()
	{
		base.ResetState ();

		m_Containers.Clear ();

		StopAllCoroutines ();

		SetPouring (false, true);

		m_IsOpen = false;
		m_LiquidParameters = null;
	}

	protected virtual void OnEnable()
	{
		SetPouring (m_IsOpen, true);
	}

	public override void ApplyState (StateMicroSaveData data)
	{
		m_IsOpen = true;

		SetPouring (true, true);

		StartFillIfNeeded ();
	}

	public override void ColliderEnters (PhysicsBody p)
	{
		// Every LiquidContainer under the entering body's root is added, and the set keeps one
		// entry per container.
		StaticRun (p.GetRoot().transform,delegate(LiquidContainer lq)
		   {
			m_Containers.Add (lq);
			});
	}

	public override void ColliderExits (PhysicsBody p)
	{
		StaticRun (p.GetRoot().transform,delegate(LiquidContainer lq)
		   {
			m_Containers.Remove (lq);
		   });
	}

	public virtual void SetLiquidParameters(LiquidParameters p)
	{
		if(p != null)
		{
			m_LiquidParameters = p.GetCopy ();
		}
		else
		{
			m_LiquidParameters = null;
		}
	}
}
