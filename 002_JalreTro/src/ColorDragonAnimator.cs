/*
 * Blends the dragon's body offset and tilt between poses, on top of the animators that move its
 * parts. PostCharacterCreate must run after the model is built. It records the spacing between two
 * pairs of marker transforms and finds the wing, neck and tail animators. SetMainAnimation passes
 * a pose name to every part animator and sets blend targets. LateUpdate then eases toward those
 * targets each frame, moving and rotating m_Body to cancel how far the markers have drifted from
 * their recorded spacing.
 */
using UnityEngine;
using System;
using Random=UnityEngine.Random;
using Object=UnityEngine.Object;

public class ColorDragonAnimator : CharacterAnimator
{
	[SerializeField]
	protected Transform m_Body;
	
	#region transforms bottom
	
	/// <summary>
	/// Bottom and wing fields follow the same pattern: two markers, their spacing at setup, and a
	/// current and target blend weight between 0 and 1.
	/// </summary>
	protected Transform m_Bottom1;
	protected Transform m_Bottom2;
	protected Vector2 m_InitialBottomDif;
	protected float m_BottomSence;
	protected float m_BottomSenceTarget;
	
	#endregion
	
	#region transforms wings		
	
	protected Transform m_Wing1;
	protected Transform m_Wing2;
	protected Vector2 m_InitialWingDif;
	protected float m_WingSence;
	protected float m_WingSenceTarget;
	
	#endregion
	
	protected float m_Rotation;
	protected float m_RotationTarget;
	
	#region wing management logic
	
	protected ColorDragonWingAnimator m_WingAnimator;
	protected ColorDragonHeadSmallAnimator m_NeckAnimator;
	protected ColorDragonTailAnimator m_TailAnimator;
	
	#endregion
	protected FlipObjectDragger m_Dragger;
	
	protected override void Init()
	{
		m_Dragger = GetComponent<FlipObjectDragger>();
	}
	
	public void PostCharacterCreate()
	{
		// Scale is reset to one while sampling, so the recorded differences are the unscaled
		// spacing. The original scale is put back afterwards.
		Vector3 s = transform.localScale;
		transform.localScale = Vector3.one;
		
		m_Bottom1 = this.FindInObjectScope("BottomPosition1");
		m_Bottom2 = this.FindInObjectScope("BottomPosition2");
		m_InitialBottomDif = m_Bottom2.position - m_Bottom1.position;
		
		m_Wing1 = this.FindInObjectScope("WingPosition1");
		m_Wing2 = this.FindInObjectScope("WingPosition2");
		m_InitialWingDif = m_Wing2.position - m_Wing1.position;
		
		transform.localScale = s;

		RunChilds<ColorDragonWingAnimator>(a => m_WingAnimator = a);
		RunChilds<ColorDragonHeadSmallAnimator>(a => m_NeckAnimator = a);
		RunChilds<ColorDragonTailAnimator>(a => m_TailAnimator = a);
	}
	
	protected override void OnEnable()
	{
		SetMainAnimation(m_LastAnimationName);
	}
	
	public override void SetMainAnimation(string animation)
	{		
		// An empty name is ignored, so OnEnable does nothing until a pose has been set once.
		if (animation == string.Empty)
			return;
			
		m_LastAnimationName = animation;
		RunChilds<ColorDragonSmallAnimator>(a => a.Play(animation));
				
		// Fly moves all weight onto the wing correction (1) and off the bottom correction (0).
		// Every other pose does the reverse.
		m_BottomSenceTarget = (animation == "Fly")?0:1;
		m_WingSenceTarget = (animation == "Fly")?1:0;
		
		if (animation == "Fly")
			SetFlySpeed(0);
		
		m_RotationTarget = 0;
		if (animation == "Lay")
			m_RotationTarget = 10;
		else if (animation == "Fly")
			m_RotationTarget = -10;
		else if (animation == "Sit")
			m_RotationTarget = -10;
	}
	
	protected void LateUpdate()
	{
		// Correction is (recorded spacing − current spacing) × weight. For example, recorded (0.5,
		// 0), now (0.3, 0.1) and weight 1 give (0.2, −0.1). The weights move at 3 and 2 units per
		// second, so a full swap takes about a third and a half of a second.
		m_BottomSence = Mathf.MoveTowards(m_BottomSence, m_BottomSenceTarget, 3 * Time.deltaTime);
		Vector2 bottomNow = m_Bottom2.position - m_Bottom1.position;
		bottomNow = (m_InitialBottomDif - bottomNow) * m_BottomSence;

		m_WingSence = Mathf.MoveTowards(m_WingSence, m_WingSenceTarget, 2 * Time.deltaTime);
		Vector2 wingNow = m_Wing2.position - m_Wing1.position;
		wingNow = (m_InitialWingDif - wingNow) * m_WingSence;
		// Only the vertical part of the wing correction is kept.
		wingNow.x = 0;
		
		m_Body.localPosition = bottomNow + wingNow;
		
		// Tilt eases at 40 degrees per second, so going from Lay (10) to Fly (−10) takes half a
		// second. The angle is mirrored when the dragger reports a flip.
		m_Rotation = Mathf.MoveTowards(m_Rotation, m_RotationTarget, 40 * Time.deltaTime);
		float angle = m_Rotation;
		if (m_Dragger != null && m_Dragger.GetFlip())
			angle = -angle;
		m_Body.localEulerAngles = new Vector3(0, 0, angle);
	}
	
	public void SetFlySpeed(float s)
	{
		// Maps an input of 0..1 to a wing speed of 1..2.5. The value the wing animator returns
		// then sets the neck and tail fly length, keeping all three in step.
		s = 1 + 1.5f * s;
		float a = m_WingAnimator.SetFlySpeed(s);
		m_NeckAnimator.SetFlyLength(a);
		m_TailAnimator.SetFlyLength(a);
	}
}
