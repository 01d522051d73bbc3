/*
 * Crossfades over half a second into a clip named "1", "2" or "3" and plays it for a random 1.4 to
 * 2.5 seconds. FixedUpdate then crossfades back to clip "0". m_CanAnimate only records whether the
 * handler may pick this box.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class CalendarItemAnimation : MonoBehaviour
{
	[SerializeField]
	protected  Animation m_Animation;
	protected float m_Time;
	protected bool m_CanAnimate;

	protected void FixedUpdate()
	{
		if (IsPlaying())
		{
			m_Time -= Time.fixedDeltaTime;
			if (m_Time < 0)
			{
				m_Animation.CrossFade("0");
				m_IsPlaying = false;
			}
		}
	}

	public void SetAnimationg(bool a)
	{
		m_CanAnimate = a;
	}

	public Animation GetAnimation()
	{
		return m_Animation;
	}

	public void PlayRandom()
	{
		m_Animation.CrossFade(Random.Range(1,4).ToString(),0.5f);
		m_Time = Random.Range(1.4f, 2.5f);
		m_IsPlaying = true;
	}

	private bool m_IsPlaying;
	public bool IsPlaying()
	{
		return m_IsPlaying;
	}

	public bool CanAnimate()
	{
		return m_CanAnimate;
	}
}
