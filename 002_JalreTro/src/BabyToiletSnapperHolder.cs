/*
 * A snap holder that adds a toilet sound on top of the base snap effects.
 */
using UnityEngine;

public class BabyToiletSnapperHolder : SnapperHolderAnimation
{
    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        SoundManager.Instance.CreateAudio(CastleSounds.Floor3.ToiletFart, 0, false, transform);
    }
}
