/*
 * Accepts only neckle mounts and names its attach transform MNeckleTrans; everything else comes
 * from CharacterTrigger.
 */
using UnityEngine;

public class CharacterNeckleTrigger : CharacterTrigger
{

    public override bool CanMount(Mount mount)
    {
        if (!(mount is NeckleMount))
            return false;

        return base.CanMount(mount);
    }


    public override string GetTriggerTransformName()
    {
        return "MNeckleTrans";
    }
}
