/*
 * Bed holder for a horse. It sets the horse's facing through FlipObjectDragger when the horse
 * snaps in, and can throw off a rider first. Snap handles the animated path and SnapSilent the
 * instant one; each adjusts the flip before calling the base.
 */
using UnityEngine;

public class HorseBedSHA : SnapperHolderAnimation
{
    [SerializeField] protected HorseSnapDirection m_Direction;
    [SerializeField] protected bool m_UnsnapRiderCharacter;

    public override void Snap(Snapper snapper)
    {
        // A direction other than Any resets the horse to unflipped.
        if (m_Direction != HorseSnapDirection.Any)
        {
            snapper.GetParentObject().Run<FlipObjectDragger>(d =>
            {
                d.SetFlip(false);
            });
        }
        // Every character under the snapped horse is force-released from its own holder, which
        // unseats the rider.
        if (m_UnsnapRiderCharacter)
        {
            snapper.RunChilds<CharacterBase>(c =>
            {
                c.Run<Snapper>(s =>
                {
                    SnapperHolder sh = s.GetSnapperHolder();
                    if (sh != null)
                    {
                        sh.ReleaseForced();
                    }
                });
            });
        }
        base.Snap(snapper);
    }

    protected override void SnapSilent(Snapper snapper)
    {
        // Right flips the horse and Left unflips it, while Any keeps the current facing.
        if (m_Direction == HorseSnapDirection.Right)
        {
            snapper.GetParentObject().Run<FlipObjectDragger>(d =>
            {
                d.SetFlip(true);
            });
        }
        else if (m_Direction == HorseSnapDirection.Left)
        {
            snapper.GetParentObject().Run<FlipObjectDragger>(d =>
            {
                d.SetFlip(false);
            });
        }
        base.SnapSilent(snapper);
    }
}
