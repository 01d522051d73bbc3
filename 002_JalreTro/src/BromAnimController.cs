/*
 * Plays the active or passive clip, named by appending "_Active" or "_Passive" to m_AnimPrefix, so
 * the Animation needs clips with exactly those names. It also plays the configured sound at this
 * transform with no delay.
 */
using UnityEngine;

/// <summary>
/// Контроллер анимации и звука броненосца
/// </summary>
public class BromAnimController : MonoBehaviour
{
	/// <summary>
	/// старт - проиграть анимацию
	/// </summary>
	public void StartAnim()
	{
		m_Anim.Play(m_AnimPrefix + "_Active");
	}

	/// <summary>
	/// конец - проиграть пассивную анимацию
	/// </summary>
	public void StopAnim()
	{
		m_Anim.Play(m_AnimPrefix + "_Passive");
	}
	
	/// <summary>
	/// воспроизвести звук
	/// </summary>
	public void UseAudio()
	{
		SoundManager.Instance.CreateAudio(m_AudioType, 0f, false, transform);
	}

	[SerializeField] protected Animation m_Anim;
	[SerializeField] protected string m_AnimPrefix;
	[SerializeField] protected SoundType m_AudioType;
}
