/*
 * Lets a Character or GiantCharacter ride the drill by snapping its Snapper into this object's
 * SnapperHolder instead of using the base body mount. Mounting is refused while anything is
 * already held, when the character has no Snapper, when this object has no SnapperHolder, or when
 * the character's behaviour model holds a lock session.
 */
using UnityEngine;

public class DrillToolMount : BodyMount
{
    [SerializeField]
    protected SnapperHolder m_SnapperHolder;

    public override bool CanBeMounted(CharacterTrigger ct)
    {
        // Only one rider at a time: any held snapper blocks a new mount.
        if(m_SnapperHolder.GetAnySnappedSnapper()!=null)
        {
            return false;
        }

        if (ct.GetParentCharacter() is Character || ct.GetParentCharacter() is GiantCharacter)
        {
            Snapper snapper = ct.GetParentCharacter().GetComponent<Snapper>();
            if (snapper == null)
            {
                return false;
            }
            if (GetComponent<SnapperHolder>() == null)
            {
                return false;
            }

            // A non-empty lock session string blocks mounting.
            if (ct.GetParentCharacter().GetComponent<BehaviourModelBase>().GetLockSession() != string.Empty)
            {
                return false;
            }

        }

        return base.CanBeMounted(ct);
    }

    public override void OnMounted(CharacterTrigger ct)
    {
        if (ct.GetParentCharacter() is Character || ct.GetParentCharacter() is GiantCharacter)
        {
            Snapper snapper = ct.GetParentCharacter().GetComponent<Snapper>();
            // For these character types, CanBeMounted has already checked that the Snapper and
            // SnapperHolder exist.
            GetComponent<SnapperHolder>().Snap(snapper);
        }
        else
        {
            base.OnMounted(ct);
        }
    }
}
