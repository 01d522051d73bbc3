/*
 * Scales m_ScaleTransform by a uniform factor times m_DefaultScale, keeping Z at 1. The listed
 * preserved transforms get local scales that cancel their parent's world scale, so their world
 * scale matches this object's own world scale. SetScale tweens the scale and recalculates the
 * preserved transforms on every tween update. Init and PostLoad recalculate them directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicScaler : InteractableObject
{
	[SerializeField]protected float m_DefaultScale = 1;
	[SerializeField]protected Transform m_ScaleTransform;
	[SerializeField]protected List<Transform> m_PreserveScaleTransforms;
	protected Vector3 m_Scale = Vector3.one;

	protected override void Init()
	{
		m_Scale = Vector3.one;
		m_ScaleTransform.localScale = m_Scale * m_DefaultScale;
		RescalePreservedTransforms();
	}

	public void SetScale(float scale, float time)
	{
		m_Scale = new Vector3(scale, scale, 1);
		// The update delegate keeps preserved children corrected every frame of the tween, not
		// just at its end.
		TweenLocalScale.Begin(m_ScaleTransform.gameObject, time, m_Scale * m_DefaultScale).m_UpdateDelegate = RescalePreservedTransforms;
	}

	public override void ResetState()
	{
		// Stops any running tween so it cannot overwrite the scale set below.
		m_ScaleTransform.GetComponent<TweenLocalScale>().enabled = false;
		m_Scale = Vector3.one;
		m_ScaleTransform.localScale = m_Scale * m_DefaultScale;
		RescalePreservedTransforms();
	}

	public void RescalePreservedTransforms()
	{
		var currentS = transform.lossyScale;

		foreach(var t in m_PreserveScaleTransforms)
		{
			var preS = t.localScale;
			var parentS = t.parent.lossyScale;
			var div = GameObjectHelper.DivVector(Vector3.one, parentS);
			// Example: with a parent scale of (2, 2, 1), this object at (1, 1, 1) and a previous
			// local scale of (-1, 1, 1), the result is (-0.5, 0.5, 1).
			div = GameObjectHelper.MulVector(div, currentS);

			// Each sign is taken from the previous local scale, so mirroring is kept, and Z keeps
			// its old value.
			div = new Vector3(Mathf.Sign(preS.x) * Mathf.Abs(div.x), Mathf.Sign(preS.y) * Mathf.Abs(div.y), preS.z);
			t.localScale = div;
		}
	}

	public Vector3 GetScale()
	{
		return m_Scale;
	}

	public Transform GetScaleTransform()
	{
		return m_ScaleTransform;
	}

	public float GetDefaultScale()
	{
		return m_DefaultScale;
	}

	public override void PostLoad()
	{
		base.PostLoad();
		RescalePreservedTransforms();
	}

	public void AddPreservedScale(Transform t)
	{
		m_PreserveScaleTransforms.Add(t);
	}
}
