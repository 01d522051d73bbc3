/*
 * Mount whose snap placement mirrors across x. The mirroring depends on the initial flip setting
 * and on whether the trigger is a right hand.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ArmsUpMount : Mount
{
    [SerializeField]
    protected bool m_InitialFlip = false;
    [SerializeField]
    protected bool m_Flip = false;

    public bool IsInitialFlip()
    {
        return m_InitialFlip;
    }

    public bool MustFlipOnRightHand()
    {
        return m_Flip;
    }

    public override void OnMounted(CharacterTrigger t)
    {
        OnMountedSilent(t);
        SetPlacementOnMounted(t);
    }

    protected override void SetPlacementOnMounted(CharacterTrigger trigger)
    {
        float rightVelocity = 1f;
        if (trigger is CharacterTriggerHand)
        {
            // -1 for a right hand; 1 for a left hand or any other trigger.
            rightVelocity = (trigger as CharacterTriggerHand).IsRinght() ? -1f : 1f;
        }

        Vector3 pos = GetPositionOffset(trigger);
        Vector3 rot = GetRotationOffset(trigger);
        Vector3 scale = Vector3.one;
        Transform parent = trigger.transform;

        // Hand-side mirroring applies only when there is a rotation offset or m_Flip is set.
        bool f = rot != Vector3.zero || m_Flip;
        if (IsInitialFlip())
        {
            pos.x = -pos.x;
            scale.x = -1f;
            rot.z = -rot.z;
        }

        if (f)
        {
            // Example: an initial flip turns pos.x 0.5 into -0.5 and scale.x into -1; on a right
            // hand with f true they return to 0.5 and 1.
            pos.x = rightVelocity * pos.x;
            scale.x = rightVelocity * scale.x;
            rot.z = rightVelocity * rot.z;
        }

        // Moves the accessory 0.2 toward negative z.
        pos.z -= 0.2f;

        Run<BehaviourModelBase>(c =>
        {
            c.CreatePlacementModel("MountSnap", "", new StandardMountSnapPlacementModelParams(parent, pos, rot, scale, () =>
            {
                PlayEffects(trigger);
                trigger.PlayEffects(this);
            }));
        });
    }
}
