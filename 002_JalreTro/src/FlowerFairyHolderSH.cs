/*
 * Runs a snap slot that animates open when a held, snappable object is dragged into it and closes
 * when that object leaves or snaps in, while keeping a dynamic simulation entity at the slot's
 * position. Snapping disables the physics bodies under the snapped object and releasing re-enables
 * them, both calls passing one key built from this instance's hash code. The animation callback,
 * when passed true, forces out whatever is snapped, so the slot empties itself at that point of
 * the animation.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class FlowerFairyHolderSH : SnapperHolder
{
	[SerializeField]
	protected FlowerFairyHolderAnimation m_Animations;

	[SerializeField]
	protected Transform m_CollisionTransform;

	DynamicSimulationEntity m_DynamicSimulations;



	int m_FrameCounter;

	protected override void Init()
	{
		base.Init();

		// Created in Init together with the collision transform; FixedUpdate sends it position
		// updates and OnDestroy stops it, with a null check for the case where Init never ran.
		m_DynamicSimulations = new DynamicSimulationEntity(
			PhysicsBodyType.Click,
			PhysicsBodyType.Click,
			3f);

		m_DynamicSimulations.Create(transform.position, m_CollisionTransform);

		m_Animations.SetAnimationEvent(
			(bool v) => {
				if (v)
				{
					if (GetAnySnappedSnapper() != null)
					{
                        ForcedRelease(GetAnySnappedSnapper());
					}
				}
			});
	}

    public override void Snap(Snapper snapper)
    {
        m_Animations.Close();

		base.Snap(snapper);
    }
    protected override void SnapSilent(Snapper snapper)
	{
		base.SnapSilent(snapper);

		snapper.RunChilds<PhysicsBody>(
			(PhysicsBody x) => { x.EnableBy(false, GetHashCode().ToString()); });
    }

    public override void Release(Snapper snapper)
	{
		base.Release(snapper);

        snapper.RunChilds<PhysicsBody>(
            (PhysicsBody x) => { x.EnableBy(true, GetHashCode().ToString()); });
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        // Resets the first snap point's rotation to zero on every held-pointer update, before the
        // base class handles it.
        m_SnapTransforms[0].eulerAngles = Vector3.zero;

        base.ActionStay(mousePosition);
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        base.ColliderEnters(p);

		Snapper snapper = p.GetRoot().GetComponent<Snapper>();

		if (snapper != null)
		{
			// Only a snapper that could snap and is still being held opens the slot and plays the
			// bush sound.
			if (CanSnap(snapper) && snapper.IsPressed())
			{
				m_Animations.Open();

				SoundManager.Instance.CreateAudio(ForestSounds.Floor1.BushActionDown, 0f, false, transform, true);
			}
		}
	}

    public override void ColliderExits(PhysicsBody p)
    {
        base.ColliderExits(p);

		SafeRun(
			() =>
			{
				if (p != null)
				{
                    Snapper snapper = p.GetRoot().GetComponent<Snapper>();
                    
					if (CanSnap(snapper) && snapper.IsPressed())
					{
						m_Animations.Close();
					}
				}
			});
    }

	protected void FixedUpdate()
	{
		m_FrameCounter++;

		// Position updates are sent every tenth physics step, and the counter is reset so it stays
		// small.
		if (m_FrameCounter % 10 == 0)
		{
			m_DynamicSimulations.Update(transform.position);

			m_FrameCounter = 0;
		}
	}

	protected override void OnDestroy()
	{
		SafeRun(
			() =>
			{
				if (m_DynamicSimulations != null)
				{
					m_DynamicSimulations.Stop(transform.position, m_CollisionTransform);
				}
			});

		base.OnDestroy();
	}
}
