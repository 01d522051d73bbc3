/*
 * When a character triggers this hat mount, the next Update frees the character from whatever
 * holds it and fast-snaps it onto the ScateboardSnapperHolder under this object. Afterwards both
 * the character's behaviour model and this object's model are unlocked and put into their PostDrag
 * state.
 */
using UnityEngine;

public class MotorHelmetMount : HatMount
{
    protected CharacterTrigger m_Trigger;

    protected override void PlayEffects(CharacterTrigger trigger)
    {
        base.PlayEffects(trigger);

        // Only stored here; the resnap runs in the next Update, after base.PlayEffects, and
        // handles only the last trigger stored before it.
        m_Trigger = trigger;
    }

    protected void Update()
    {
        if (m_Trigger != null)
        {
            Resnap(m_Trigger, true);

            m_Trigger = null;
        }
    }

    protected void Resnap(CharacterTrigger trigger, bool fast)
    {
        // The character is released from all forced mounts and from its current holder before the
        // new snap, so it is not left held twice.
        trigger.UnMountForcedAll();

        trigger.GetParentObject().Run<BehaviourModelBase>((b) =>
        {
            b.UnLockForced();
            b.CreatePlacementModel("PostDrag", string.Empty);
        });

        trigger.GetParentObject().Run<Snapper>((s) =>
        {
            var h = s.GetSnapperHolder();

            if (h != null)
            {
                h.ForcedRelease(s);
            }
        });

        var character = trigger.GetParentCharacter();

        GetParentObject().RunChildsObjectScope<ScateboardSnapperHolder>((sh) =>
        {
            if (fast)
            {
                sh.FastSnap(character.GetComponent<Snapper>());
            }
            else
            {
                sh.Snap(character.GetComponent<Snapper>());
            }
        });

        GetParentObject().Run<BehaviourModelBase>((b) =>
        {
            b.UnLockForced();
            b.CreatePlacementModel("PostDrag", string.Empty);
        });
    }
}
