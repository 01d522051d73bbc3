/*
 * A press starts a wave of runners on every source on this object: one per carrier source, plus a
 * round-robin batch from the plain sources. Runners register here while they move. The loop sound
 * plays and the idle particles stop until the last runner unregisters.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackRunners : InteractableObject
{
	[SerializeField] protected GameObject[] m_Prefabs;
	[SerializeField] protected int m_Count;
	[SerializeField] protected float m_Intervals;
	[SerializeField] protected ParticleSystem[] m_IdleParticles;
	[SerializeField] protected SoundType m_AudioType;
	[SerializeField] protected SoundType[] m_AudioApearance;

	protected AudioElement m_Audio;

	protected HashSet<TrackRunner> m_Runners = new HashSet<TrackRunner>();

	protected override void Init ()
	{
		base.Init ();
		m_Audio = SoundManager.Instance.CreateAudioLoop (m_AudioType, transform,true,new PauseStopTime(0.8f));
	}


	public override void ActionDown (Vector3 mousePosition,int index)
	{
		base.ActionDown (mousePosition, index);

		StartTrackRunners ();
	}

	public void StartTrackRunners()
	{
		// A new wave starts only when no runners are active.
		if(m_Runners.Count == 0)
		{
			foreach(TrackCarierObjectRunnerSource r in GetComponents<TrackCarierObjectRunnerSource>())
			{
				// m_AudioApearance must not be empty, since its length is the modulo divisor.
				r.StartRunner (null, 0.0f, this, m_AudioApearance [UnityEngine.Random.Range (0, 100000) % m_AudioApearance.Length]);
			}

			foreach(ParticleSystem p in m_IdleParticles)
			{
				p.EnableEmission (false);
			}

			// Sources take turns, and each round is delayed by m_Intervals more than the last. The
			// wave stops after m_Count runners.
			int count = m_Count;
			TrackRunnersSource[] runners = GetComponents<TrackRunnersSource> ();
			float delay = 0.0f;
			while(runners.Length > 0)
			{
				foreach (TrackRunnersSource r in runners)
				{
					if (count <= 0)
					{
						return;
					}
					r.StartRunner (m_Prefabs[0], delay, this, m_AudioApearance [UnityEngine.Random.Range (0, 100000) % m_AudioApearance.Length]);
					count--;
				}
				delay += m_Intervals;
			}
		}
	}

	public void Register(TrackRunner r)
	{
		m_Runners.Add (r);

		m_Audio?.Pause (false);
	}

	public void Unregister(TrackRunner r)
	{
		if(m_Runners.Remove (r))
		{
			if(m_Runners.Count == 0)
			{
				m_Audio?.Pause (true);

				foreach(ParticleSystem p in m_IdleParticles)
				{
					p.EnableEmission (true);
				}
			}
		}
	}

	protected void UnregisterAll()
	{
		// The set is copied first because Unregister removes entries from it.
		List<TrackRunner> l = new List<TrackRunner>();
		foreach(TrackRunner t in m_Runners)
		{
			l.Add(t);
		}

		foreach(TrackRunner t in l)
		{
			Unregister(t);
		}
	}

	public override void PostLoad ()
	{
		base.PostLoad ();

		foreach(TrackCarierObjectRunnerSource r in GetComponents<TrackCarierObjectRunnerSource>())
		{
			r.PostLoad ();
		}
	}
}
