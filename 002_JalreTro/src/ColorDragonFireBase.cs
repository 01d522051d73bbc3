/*
 * StartFire and StopFire switch the emission of child particles, set the alpha target and resume
 * or pause a looping sound. Update moves the alpha toward the target at 2 per second, so a full
 * fade takes 0.5 s. Each change is passed to the child line renderers, which are hidden at 0.01
 * alpha or below.
 */
using UnityEngine;

public class ColorDragonFireBase : AdvancedMonoBehaviour
{
	[SerializeField]protected SoundType m_Audio;
	protected float m_Alpha;
	protected float m_AlphaTarget;
	protected AudioElement m_AudioElement;

	public override void Start()
	{
		// Start applies the initial alpha of 0, so the lines begin hidden.
		PassAlpha(m_Alpha);
	}

	public virtual void StartFire()
	{
		this.RunChilds<ParticleSystem>(s => s.EnableEmission(true));

		m_AlphaTarget = 1;
		SetAudio(true);
	}

	public virtual void StopFire()
	{
		this.RunChilds<ParticleSystem>(s => s.EnableEmission(false));

		m_AlphaTarget = 0;
		SetAudio(false);
	}

	protected virtual void Update()
	{
		var pre = m_Alpha;
		m_Alpha = Mathf.MoveTowards(m_Alpha, m_AlphaTarget, 2 * Time.deltaTime);
		if(pre != m_Alpha)
			PassAlpha(m_Alpha);
	}

	protected void PassAlpha(float a)
	{
		this.RunChilds<LineRenderer>(l=>
		{
			l.enabled = a > 0.01f;
			l.material.color = new Color(1, 1, 1, a);
		});
	}

	protected virtual void SetAudio(bool e)
	{
		// The loop is created on first use and is only paused or resumed after that.
		if(m_AudioElement == null)
		m_AudioElement = SoundManager.Instance.CreateAudioLoop(m_Audio, transform, true, new PauseStopTime(0.2f));

		m_AudioElement.Pause(!e);
	}
}
