/*
 * Blocks mounting for characters under a PandoraBallNotMountMarker; otherwise BodyMount's own
 * rules decide.
 */
using UnityEngine;

public class PandoraBallMount : BodyMount
{
    public override bool CanBeMounted(CharacterTrigger ct)
    {
        if (ct.GetParentObject().GetComponentInParent<PandoraBallNotMountMarker>() != null) {
            return false;
        }
        return base.CanBeMounted(ct);
    }
}
