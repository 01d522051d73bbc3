/*
 * On construction stops the object's verlet wobble, so it doesn't wiggle while shrinking away.
 */
using UnityEngine;

public class JellyShrinkAndDestroyPlacementModel : StandardMoveShrinkDestroyPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        DynamicVerletSystem.SafeRunForSystem(GetTransform(), static s => s.SetActivity(false));
    }
}
