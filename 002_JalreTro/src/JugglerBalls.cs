/*
 * Handles juggling balls. An interactable mount turns on the character's juggling behaviour; any
 * other mount forces the off state. SetMountState copies the mount state into animator flags and
 * swaps colliders: the long one is enabled only while on, the short one otherwise. The animator is
 * frozen while a menu is open.
 */
using UnityEngine;

public class JugglerBalls : BodyMount, InvokeGameGuiInterface
{
	[SerializeField]
	protected Animator m_Animator;
	[SerializeField]
	protected Transform m_ColliderShort;
	[SerializeField]
	protected Transform m_ColliderLong;

	public override void OnMountedSilent(CharacterTrigger ct)
	{
		base.OnMountedSilent(ct);
		if (ct.IsInteractable())
		{
			CharacterBase ch = ct.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<JugglingBallsDecisionType>().SetOn(true);
			});
		}
		else
		{
			SetMountState(MountStates.Off);
		}

	}

	public override void OnUnMounted(CharacterTrigger trigger)
	{
		base.OnUnMounted(trigger);
		if (trigger.IsInteractable())//when dining with ugly, juggggling mounted and back, true sound
		{
			CharacterBase ch = trigger.GetParentCharacter();
			ch.Run<BehaviourDecisionBase>((BehaviourDecisionBase d) =>
			{
				d.Get<JugglingBallsDecisionType>().SetOn(false);
			});
		}
	}

	protected void OnEnable()
	{
		// Re-enabling takes Mounted from IsMounted and clears Pressed, whatever the last
		// SetMountState left behind.
		m_Animator.SetBool("Mounted", IsMounted());
		m_Animator.SetBool("Pressed", false);
	}

	protected override void SetMountState(MountStates s)
	{
		m_Animator.SetBool("Mounted", s == MountStates.On);
		// Pressed is true only for OffButDrag.
		m_Animator.SetBool("Pressed", s == MountStates.OffButDrag);

		bool onn = s == MountStates.On;
		AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(m_ColliderShort, (PhysicsBody b) =>
		{
			b.EnableBy(!onn, GetHashCode().ToString());
		});
		AdvancedMonoBehaviour.StaticRunChilds<PhysicsBody>(m_ColliderLong, (PhysicsBody b) =>
		{
			b.EnableBy(onn, GetHashCode().ToString());
		});
	}

	public void InvokeGui()
	{
		m_Animator.enabled = false;
	}

	public void InvokeGame()
	{
		m_Animator.enabled = true;
	}
}
