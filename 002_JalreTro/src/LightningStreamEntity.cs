/*
 * Stream variant that stays in place and spans the whole curve. Each frame it lays m_Transforms
 * from start to end, scrolls the line textures, and pins the out and in objects to the stream
 * ends. While running it reports 1 to the parent on its first frame and 2 on every tenth fixed
 * frame. Stopping destroys it and both end objects at once.
 */
using UnityEngine;

public class LightningStreamEntity : HermiteSpriteStreamEntity
{
	[SerializeField]
	protected Transform[] m_Transforms;

	[SerializeField]
	protected LineRenderer[] m_Renderer;

	protected float m_Offset;

	protected override void Update()
	{
		m_Transforms[0].position = m_Parent.GetPosition(0f);
		for (int i = 1; i < m_Transforms.Length - 1; i++)
		{
			// Inner points spread evenly, then shrink into 0.005..0.995. With 5 transforms, i=1..3
			// give 0, 0.5, 1, which become 0.005, 0.5, 0.995. The divisor needs at least four
			// transforms to be positive.
			float num = (float)(i - 1) / (float)(m_Transforms.Length - 3);
			num = 0.005f + 0.99f * num;
			m_Transforms[i].position = m_Parent.GetPosition(num);
		}
		m_Transforms[m_Transforms.Length - 1].position = m_Parent.GetPosition(1f);
		if (!m_ParentSent)
		{
			if (!m_Stoping)
			{
				m_Parent.EntityReached(1f);
			}
			if (m_InObject != null && !m_Stoping)
			{
				m_InObject.SetActive(true);
			}
			m_ParentSent = true;
		}
		if (m_Stoping)
		{
			m_TrailWidth = Mathf.Clamp(m_TrailWidth - Time.deltaTime, 0f, 1f);
			RunChilds(delegate(TrailRenderer t)
			{
				t.endWidth = m_TrailWidth;
				t.startWidth = m_TrailWidth;
			});
		}
		m_Offset -= Time.deltaTime;
		for (int j = 0; j < m_Renderer.Length; j++)
		{
			// Each later renderer scrolls 20% faster than the one before, so layered lines drift
			// apart.
			m_Renderer[j].material.mainTextureOffset = new Vector2(m_Offset * (1f + 0.2f * (float)j), 0f);
		}
		if (m_OutObject != null)
		{
			m_OutObject.transform.parent = base.transform.parent;
			m_OutObject.transform.position = m_Parent.GetOutPosition().SetZ(m_OutObject.transform.position.z);
		}
		if (m_InObject != null)
		{
			m_InObject.transform.parent = base.transform.parent;
			m_InObject.transform.position = m_Parent.GetPosition(1f).SetZ(m_InObject.transform.position.z);
		}
		if (m_Stoping)
		{
			Object.Destroy(m_OutObject);
			Object.Destroy(m_InObject);
			Object.Destroy(base.gameObject);
		}
		else if (AdvancedTime.Instance.GetFixedFrame() % 10 == 0)
		{
			// This repeated report keeps telling the parent the stream arrives for as long as it
			// is drawn.
			m_Parent.EntityReached(2f);
		}
	}
}
