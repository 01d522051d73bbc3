/*
 * Lets objects snap into the toilet only while its lid is open, and plays a fart sound after the
 * normal snap effects.
 */
using UnityEngine;

public class ToiletSHA : SnapperHolderAnimation
{
    [SerializeField]
    protected Toilet m_Toilet;

    public override bool CanSnap(Snapper snapper)
    {
        return m_Toilet.IsOpen() && base.CanSnap(snapper);
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);

        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.ToiletFart, 0.0f, false, transform);
    }
}
