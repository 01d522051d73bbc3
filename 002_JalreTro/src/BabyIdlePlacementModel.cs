/*
 * While idle the baby plays "Chair", and it switches back to "Idle" when the model ends.
 */
using UnityEngine;


public class BabyIdlePlacementModel : StandardIdlePlacementModel
{
    public override void Construct()
    {
        base.Construct();
        Run<BabyAnimator>(a => a.SetMainAnimation("Chair"));
    }

    public override void Destruct()
    {
        base.Destruct();
        Run<BabyAnimator>(a => a.SetMainAnimation("Idle"));
    }
}
