/*
 * Inspector-set recipe for one achievement type: its sound, its particle effect and how long the
 * effect lasts.
 */
using UnityEngine;

public class AchievementManagerSourceEntity : MonoBehaviour
{
	[SerializeField]
	public AchievementType m_Type;
	[SerializeField]
	public SoundType m_AudioEffect;
	[SerializeField]
	public ParticleType m_VisualEffect;
	[SerializeField]
	public float m_TimeLength;
}
