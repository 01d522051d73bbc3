/*
 * Moves one runner along a source's track. It waits out its delay, advances a distance along the
 * path each frame, and sets position, rotation, scale and view through overridable Pass methods.
 * It registers with its TrackRunners in Init and unregisters in MoveEnd, which also plays a sound
 * and destroys the object.
 */
using UnityEngine;

public class TrackRunner : AdvancedMonoBehaviour
{
	protected bool m_SecondFrame = false;
	protected float m_Position = 0.0f;
	protected TrackRunnersSourceBase m_Source = null;
	protected float m_Length = 0.0f;
	protected float m_Angle = 0.0f;
	protected float m_Delay = 0.0f;
	protected float m_Speed = 0.0f;
	protected bool m_Directing = false;
	protected TrackRunners m_Runners = null;
	protected SoundType m_Sound;

	protected bool m_Moving = false;

	public virtual void Init(TrackRunners r,TrackRunnersSourceBase s, float delay, float speed, bool directing, SoundType sound)
	{
		m_Source = s;
		m_Length = s.GetLength ();
		m_Speed = speed;
		m_Delay = delay;
		m_Directing = directing;
		m_Sound = sound;
		m_Runners = r;
		m_Runners.Register (this);
	}

	protected virtual void MoveStart()
	{

	}

	protected virtual void MoveEnd()
	{
		m_Runners.Unregister (this);
		SoundManager.Instance.CreateAudio(m_Sound, 0.0f, false, transform.parent,true,new AudioPitch(Random.Range (1.8f, 2.3f)));
		GameObjectHelper.SafeDestroyObject (gameObject);
	}

	protected virtual void PassRotation(Vector3 rotation)
	{
		transform.localEulerAngles = rotation;
	}

	protected virtual void PassScale(Vector3 scale)
	{
		transform.localScale = scale;
	}

	protected virtual void PassPosition(Vector3 position)
	{
		transform.position = position;
	}

	protected virtual void PassOrentation(int orent)
	{
		RunChilds<TrackRunnerView> (delegate(TrackRunnerView w) {
			w.SetView (orent);
		});
	}

	void Update ()
	{
		// Distance grows by 0.5 * speed per second, which is 1.5 * m_Speed * the source speed. For
		// example, m_Speed 1 and a source speed of 2 give 3 units per second.
		float speed = 3 * m_Speed * m_Source.GetSpeed ();
		float d = m_Delay;
		if(m_Delay > 0.0f)
		{
			m_Delay -= Time.deltaTime;
		}
		else
		{
			m_Position += 0.5f * speed * Time.deltaTime;
		}

		// The sound plays on the frame when the delay crosses zero.
		if(d > 0.0f)
		{
			if(m_Delay <= 0.0f)
			{
				SoundManager.Instance.CreateAudio(m_Sound, 0.0f, false, transform.parent,true,new AudioPitch(Random.Range (1.8f, 2.3f)));
			}
		}

		if(m_Directing)
		{
			RunChilds<Animation> (delegate(Animation a) 
			{
				a [a.clip.name].speed = speed;
			});
		}
		if(m_Position >= m_Length)
		{
			MoveEnd ();
		}
		else
		{
			// This branch also runs during the delay. MoveStart therefore fires on the first
			// frame, and the runner waits at the start with scale 0.
			if(!m_Moving)
			{
				MoveStart ();
			}
			m_Moving = true;

			int orent;
			Vector2 direction;
			float scaleY;
			Vector3 position = m_Source.GetPositionAndOrentation (m_Position, out orent,out direction, out scaleY);

			if(m_Directing)
			{
				direction.Normalize ();
				float targetAngle = Vector2.SignedAngle (Vector2.right, direction);
				// The first frame snaps to the path angle, and later frames turn at most 120
				// degrees per second.
				if(m_SecondFrame)
				{
					m_Angle = Mathf.MoveTowardsAngle (m_Angle, targetAngle, 120.0f * Time.deltaTime);
				}
				else
				{
					m_Angle = targetAngle;
				}
				PassRotation (new Vector3 (0, 0, m_Angle));
			}

			PassPosition (position);
			float scale = 1.0f;
			// Scale ramps over the first and last 0.25 units. Position 0.1 gives 0.4, and on a
			// 5-unit track position 4.9 also gives 0.4.
			if(m_Position < 0.25f)
			{
				scale = m_Position / 0.25f;
			}
			if(m_Position > (m_Length - 0.25f))
			{
				scale = 1.0f - (m_Position - (m_Length - 0.25f)) / 0.25f;
			}
			scale = Mathf.Clamp (scale, 0.0f, 1.0f);
			PassScale (new Vector3 (scale,scale*scaleY,1));
			PassOrentation (orent);
		}

		m_SecondFrame = true;
	}
}
