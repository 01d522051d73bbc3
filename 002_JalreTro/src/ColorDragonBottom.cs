/*
 * Reports the dragon's footprint relative to its own transform, for placing it on surfaces. For
 * ObjectBottomType.Ground it measures between two foot markers found in PostCharacterCreate, and
 * recomputes this on every query. For any other type it spans the head and tail markers along x
 * and adds a border. PostCharacterCreate also sets the base center's height from a further marker.
 */
using UnityEngine;

public class ColorDragonBottom : ObjectBottom
{
	[SerializeField]
	protected Transform[] m_Transforms;
	
	[SerializeField]
	protected float m_Border;
	
	protected float m_GroundWidth;
	protected Vector3 m_GroundCenter;
	
	protected Transform m_Bottom1;
	protected Transform m_Bottom2;
	
	public override Vector3 GetOffset(ObjectBottomType t)
	{
		if (t == ObjectBottomType.Ground)
		{
			RecalcBottom();
			return m_GroundCenter;
		}
		
		float min, max;
		GetMinMax(out min, out max);		
		return new Vector2((min + max) * 0.5f, m_Center.y);
	}
	
	public override float GetWidth(ObjectBottomType t)
	{
		if (t == ObjectBottomType.Ground)
		{
			RecalcBottom();
			return m_GroundWidth;
		}
		
		float min, max;
		GetMinMax(out min, out max);
		return max - min;
	}

	/// <summary>
	/// min and max start at zero, so the object's own origin always lies inside the range. For
	/// example, markers at −0.4 and 1.2 with a border of 0.1 give −0.5 and 1.3, a width of 1.8 and
	/// a center x of 0.4. Distances are taken along world x.
	/// </summary>
	protected void GetMinMax(out float min, out float max)
	{
		Vector3 initial = transform.position;		
		min = max = 0;
		foreach (Transform tr in m_Transforms)
		{
			float dif = tr.position.x - initial.x;
			if (min > dif)
				min = dif;
			if (max < dif)
				max = dif;
		}
		min -= m_Border;
		max += m_Border;
	}
	
	public void SetTransforms(Transform[] t)
	{
		m_Transforms = t;
	}
	
	public void PostCharacterCreate()
	{
		m_Bottom1 = InteractableObject.FindInObjectScope(transform, "BottomPosition3");
		m_Bottom2 = InteractableObject.FindInObjectScope(transform, "BottomPosition4");
		
 		Transform[] objs = new Transform[2];
		objs[0] = InteractableObject.FindInObjectScope(transform, "DynamicObjectBottomHead");
		objs[1] = InteractableObject.FindInObjectScope(transform, "DynamicObjectBottomTail");
		SetTransforms(objs);

		Vector3 offset = Vector3.zero;
 		Transform bottom2 = InteractableObject.FindInObjectScope(transform, "BottomPosition2");
 		offset.y = transform.InverseTransformPoint(bottom2.position).y;		
 		SetCenter(offset);
	}
	
	protected void RecalcBottom()
	{
		// If either foot marker was not found, the previous ground width and center are returned
		// unchanged.
		if (m_Bottom1 != null && m_Bottom2 != null)
		{
			Vector3 v1 = m_Bottom1.position;
			Vector3 v2 = m_Bottom2.position;
			// Width and midpoint are converted to local space, so the object's scale and flip are
			// removed from them.
			m_GroundWidth = Mathf.Abs(transform.InverseTransformPoint(v2).x - 
										transform.InverseTransformPoint(v1).x);
			m_GroundCenter = transform.InverseTransformPoint((v1 + v2) * 0.5f);
		}
	}
}
