/*
 * Mirrors the dragon's composition when it is flipped. PostCharacterCreate records each
 * ColorDragonFlipZetBase transform's local depth and moves the sit marker under this object. It
 * must run on the unflipped model, as ColorDragonCharacter.ApplyState arranges. SetFlip scales x
 * by −1 and turns the composition 180° about y. It then reapplies each recorded depth, negated
 * when flipped, so parts keep their front-to-back layering. It also mirrors marked z scales and
 * the sit marker's x.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorDragonFlipDragger : FlipObjectDragger
{
	[SerializeField]
	protected Transform m_CompositionTransform;
	
	protected Dictionary<Transform, float> m_Z = new Dictionary<Transform, float>();
	protected Dictionary<Transform, bool> m_ZetFlip = new Dictionary<Transform, bool>();
	protected Transform m_SitSh;
	
	protected Vector3 m_LocalSitSh;
	
	public void PostCharacterCreate()
	{
		StaticRunChilds<ColorDragonFlipZetBase>(m_CompositionTransform, s => 
		{
			Transform tr = s.transform;
			// Depth is measured in composition space at setup time, while the model is unflipped.
			m_Z[tr] = m_CompositionTransform.InverseTransformPoint(tr.position).z;
			m_ZetFlip[tr] = s.ZetInverse;
		});
		
		m_SitSh = this.FindInObjectScope("SHTransSit");
		m_LocalSitSh = m_SitSh.localPosition;
		// always flip it child of flip
		m_SitSh.parent = transform;
		m_SitSh.localPosition = m_LocalSitSh;
	}
	
	public override void SetFlip(bool flip)
	{
		if (flip != m_Flip)
		{						
			base.SetFlip(flip);

			m_CompositionTransform.localScale = new Vector3(m_Flip?-1:1, 1, 1);
			m_CompositionTransform.localEulerAngles = new Vector3(0, m_Flip?180:0, 0);
			foreach (Transform tr in m_Z.Keys)
			{
				if (tr != null)
				{
					Vector3 p = tr.position;					
					p = m_CompositionTransform.InverseTransformPoint(p);					
					p.z = m_Z[tr];
					if (m_Flip)
						p.z = -p.z;
					p = m_CompositionTransform.TransformPoint(p);
					tr.position = p;
				}

				// For ZetInverse transforms the z scale becomes negative exactly when flipped,
				// whatever its previous sign.
				if (tr != null && m_ZetFlip[tr])
				{
					Vector3 s = tr.localScale;
					tr.localScale = s.SetZ(Mathf.Abs(s.z) * (m_Flip?-1:1));
				}
			}
			// With a stored x of 0.3, the marker sits at 0.3 unflipped and at −0.3 when flipped.
			m_SitSh.localPosition = new Vector3((flip?-1:1) * m_LocalSitSh.x, m_LocalSitSh.y, m_LocalSitSh.z);
		}
	}
}
