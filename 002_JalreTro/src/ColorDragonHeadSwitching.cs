/*
 * In every LateUpdate, blends each final head transform between an animator-driven pose and an
 * animation-driven pose. SetControl moves the blend factor toward 1 or 0 at 3 per second, so a
 * full switch takes about a third of a second. Positions are mixed linearly, and only the local Z
 * angle is mixed for rotations. The scale is copied from the animator pose. The arrays are matched
 * by index, so the animator and animation arrays must be at least as long as the final arrays they
 * feed.
 */
using UnityEngine;

public class ColorDragonHeadSwitching : AdvancedMonoBehaviour
{
	[SerializeField]protected Transform[]m_FinalPositions;
	[SerializeField]protected Transform[]m_FinalRotations;
	[SerializeField]protected Transform[]m_AnimatorPositions;
	[SerializeField]protected Transform[]m_AnimatorRotations;
	[SerializeField]protected Transform[]m_AnimationPositions;
	[SerializeField]protected Transform[]m_AnimationRotations;
	[SerializeField]protected Transform m_Fire;
	protected bool m_Control;
	protected float m_ControlFactor;

	public void SetControl(bool control)
	{
		m_Control = control;
	}

	protected void LateUpdate()
	{
		m_ControlFactor += 3f * (m_Control ? 1f : -1f) * Time.deltaTime;
		// At 60 fps one frame moves the factor by about 0.05, and the clamp holds it inside 0 to
		// 1.
		m_ControlFactor = Mathf.Clamp(m_ControlFactor, 0f, 1f);
		var animationFactor = (1 - m_ControlFactor);
		var animatorFactor = m_ControlFactor;

		//pose
		for(var i = 0; i < m_FinalPositions.Length; i++)
		{
			m_FinalPositions[i].position = animatorFactor * m_AnimatorPositions[i].position + animationFactor * m_AnimationPositions[i].position;
		}
		for(var i = 0; i < m_FinalRotations.Length; i++)
		{
			var len1 = Geometry.ValidateAngle180(m_AnimatorRotations[i].localEulerAngles.z);
			var len2 = Geometry.ValidateAngle180(m_AnimationRotations[i].localEulerAngles.z);
			// Example: with the factor at 0.25 and angles of 40 and 80, the result is 0.25*40 +
			// 0.75*80 = 70.
			var len = animatorFactor * len1 + animationFactor * len2;
			m_FinalRotations[i].localEulerAngles = m_FinalRotations[i].localEulerAngles.SetZ(len);

			var scale = m_AnimatorRotations[i].localScale;
			// The scale is taken from the animator pose at any blend, so a mirrored animator pose
			// flips the final transform immediately.
			m_FinalRotations[i].localScale = scale;

			if(m_Fire != null)
				m_Fire.localEulerAngles = new Vector3(0f, 0f, scale.y > 0 ? 240 : 240);
		}
	}
}
