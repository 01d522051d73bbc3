/*
 * Marks a sandwich layer that, once snapped onto a SandwichSH, turns off its own click, snapper
 * and mount bodies under the key "Sandwitch", so a stacked layer cannot be grabbed or mounted on
 * its own.
 */
using UnityEngine;

public class SandwichS : Snapper
{
    public override void OnSnappedSilent(SnapperHolder snapperHolder)
    {
        base.OnSnappedSilent(snapperHolder);
        if (snapperHolder is SandwichSH)
        {
            this.RunChilds<PhysicsBody>((b) =>
            {
                switch (b.GetBodyType())
                {
                    case PhysicsBodyType.Click:
                    case PhysicsBodyType.Snapper:
                    case PhysicsBodyType.Mount:
                        b.EnableBy(false, "Sandwitch");
                        break;
                }
            });
        }
    }
}
