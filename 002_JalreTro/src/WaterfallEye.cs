/*
 * Links two eye buttons. Pressing one plays its pressed clip, makes the other eye look over unless
 * it is also pressed, and steps the waterfall by this eye's direction. Releasing returns both eyes
 * to idle, or leaves this one looking while the other is still held.
 */
using UnityEngine;

public class WaterFallEye : InteractableObject
{
    [SerializeField]
    protected Animation m_Animation;

	[SerializeField]
	protected WaterFallEye m_OtherEye;

	[SerializeField]
	protected WaterfallCenter m_Center;

	[SerializeField]
	protected int m_Direction;


	public override void PostLoad()
	{
		base.PostLoad();

        PlayAnimation("_Idle");
        m_OtherEye.PlayAnimation("_Idle");
    }

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		PlayAnimation("_Pressed");

		if (!m_OtherEye.IsPressed())
		{
			m_OtherEye.PlayAnimation("_Look");
		}

		m_Center.Switch(m_Direction);
    }

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);

        if (!m_OtherEye.IsPressed())
        {
            PlayAnimation("_Idle");
            m_OtherEye.PlayAnimation("_Idle");
        }
		else
		{
            PlayAnimation("_Look");
		}
    }

	public void PlayAnimation(string aName)
	{
		// Clip names come from the object name, so an object named EyeL plays EyeL_Pressed.
		m_Animation.CrossFade(gameObject.name + aName);
    }
}
