/*
 * Shifts each layer sideways in proportion to how far the camera's screen centre is from
 * m_ParalaxCenter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Paralax : InteractableObject
{
	[SerializeField] protected List<Transform> m_Transforms;
	[SerializeField] protected List<float> m_Speeds;
	[SerializeField] protected Camera m_Camera;
	[SerializeField] protected Transform m_ParalaxCenter;

	protected List<Vector3> m_Positions = new List<Vector3>();

	protected override void Init ()
	{
		base.Init ();
		// Rest positions are captured once. m_Speeds needs an entry for each transform, matched by
		// index.
		foreach(Transform t in m_Transforms)
		{
			m_Positions.Add(t.localPosition);
		}
	}

	void LateUpdate ()
	{
		float w = m_Camera.ScreenToWorldPoint(new Vector3(0.5f * Screen.width,
																 0.5f * Screen.height,
		                                                         0.0f)).x - m_ParalaxCenter.position.x;

		for(int i=0;i<m_Transforms.Count; i++)
		{
			Vector3 pos = m_Positions[i];
			// For example, with the centre 2 units to the right and a speed of 0.5, the layer sits
			// 1 unit right of rest.
			pos.x += (w * m_Speeds[i]);
			m_Transforms[i].localPosition = pos;
		}
	}
}
