/*
 * When a character mounts, Resnap detaches the character from everything else and snaps it onto
 * the board. The order is fixed: force off all of the character's mounts, release its snapper from
 * any holder, reset its placement, snap it into the board's holder, then give the board a PostDrag
 * placement.
 */
using UnityEngine;

public class ScateboardMount : BodyMount
{
    public override void OnMounted(CharacterTrigger trigger)
    {
        base.OnMounted(trigger);

        Resnap(trigger, false);
    }

    protected void Resnap(CharacterTrigger trigger, bool fast)
    {
        trigger.UnMountForcedAll();

        trigger.GetParentObject().Run<Snapper>(delegate (Snapper s) {
            var holder = s.GetSnapperHolder();
            if (holder != null) holder.ForcedRelease(s);
        });

        trigger.GetParentObject().Run<BehaviourModelBase>(delegate (BehaviourModelBase b)
        {
            b.UnLockForced();
            b.CreatePlacementModel(string.Empty, string.Empty, null);
        });

        var character = trigger.GetParentCharacter();

        GetParentObject().RunChildsObjectScope<ScateboardSnapperHolder>(delegate (ScateboardSnapperHolder sh)
        {
            // A true fast selects FastSnap. OnMounted always passes false, so mounting uses the
            // animated Snap.
            if (fast) sh.FastSnap(character.GetComponent<Snapper>());
            else sh.Snap(character.GetComponent<Snapper>());
        });

        GetParentObject().Run<BehaviourModelBase>(delegate (BehaviourModelBase b)
        {
            b.UnLockForced();
            b.CreatePlacementModel("PostDrag", string.Empty, null);
        });
    }
}
