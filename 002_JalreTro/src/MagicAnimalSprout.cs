/*
 * Mounts sprouts of one SproutType obtained from MagicAnimalManager under a set transform and
 * recolours every MagicAnimalSproutRoot below it. On enable it starts its animation at a random
 * point in the clip so several sprouts don't move in step.
 */
using UnityEngine;

public class MagicAnimalSprout : AdvancedMonoBehaviour
{
	[SerializeField]
	protected SproutType m_Type;

	[SerializeField]
	protected Animation m_Animation;

	[SerializeField]
	protected Transform m_SproutTransform;

	public SproutType GetSproutType()
	{
		return m_Type;
	}

	public Transform CreateSprout(int index)
	{
		GameObject o = MagicAnimalManager.Instance.GetSprout(m_Type, index);

		if (o != null)
		{
			// Parented to the mount, then reset with Identity.
			o.transform.parent = m_SproutTransform;
			o.transform.Identity();

			return o.transform;
		}

		return null;
	}

	protected void OnEnable()
	{
		if (m_Animation != null)
		{
			m_Animation[m_Animation.clip.name].time = Random.Range(0f, m_Animation[m_Animation.clip.name].length);
		}
	}

	public void SetColors(Color body, Color light)
	{
		m_SproutTransform.StaticRunChilds<MagicAnimalSproutRoot>((s) =>
		{
			s.SetColors(body, light);
		});
	}
}
