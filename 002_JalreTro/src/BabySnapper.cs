/*
 * Runs the base release, then sets the baby's main animation to Idle.
 */
using UnityEngine;

public class BabySnapper : CharacterSnapper
{

    public override void OnReleased(SnapperHolder sh)
    {
        base.OnReleased(sh);
        GetComponent<BabyAnimator>().SetMainAnimation("Idle");
    }

}
