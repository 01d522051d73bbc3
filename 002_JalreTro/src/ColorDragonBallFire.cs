/*
 * Fires balls instead of a stream. m_Fire is a countdown: StartFire arms 0.5 s, after which a ball
 * spawns every 1 s. StopFire sets float.MinValue so the countdown stays off.
 */
using UnityEngine;

public class ColorDragonBallFire : ColorDragonFireBase
{
	[SerializeField]protected GameObject m_Ball;
	protected float m_Fire;

	public override void StartFire()
	{
		m_Fire = 0.5f;
	}

	public override void StopFire()
	{
		m_Fire = float.MinValue;
	}

	protected override void Update()
	{
		if(m_Fire > 0)
		{
			m_Fire -= Time.deltaTime;
			if(m_Fire <= 0)
			{
				CreateBall();
				m_Fire = 1;
			}
		}
	}

	protected void CreateBall()
	{
		var ball = GameObject.Instantiate(m_Ball);
		ball.transform.parent = transform.parent;
		ball.transform.Identity();
		ball.transform.parent = null;

		var pre = ball.transform.localScale;
		// The ball's scale becomes the signs of its prefab scale, starting at half size and
		// tweening to full size over 0.5 s.
		pre = new Vector3(Mathf.Sign(pre.x), Mathf.Sign(pre.y), 1);
		ball.transform.localScale = 0.5f * pre;

		TweenAdaptive.Begin(ball).LocalScale(pre, 0.5f, true).Go();

		SoundManager.Instance.CreateAudio(m_Audio, 0, false, transform, true, null);
	}

	/// <summary>
	/// Left empty, so the base looping sound is never created; each ball plays its own sound
	/// instead.
	/// </summary>
	protected override void SetAudio(bool e)
	{
	}
}
