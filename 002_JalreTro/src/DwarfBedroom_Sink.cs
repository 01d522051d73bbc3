/*
 * After the base toggle, plays the tap animation and a squeak matching m_IsOpen, skipped while the
 * tap clip is still playing.
 */
using UnityEngine;

public class DwarfBedroom_Sink : Sink
{
    [SerializeField] protected Animation m_Anim;

    protected override void TogglePouring()
    {
        base.TogglePouring();

        if(!m_Anim.IsPlaying("DwarfBedroom_WaterTap")) {
            m_Anim.Play();
            SoundManager.Instance.CreateAudio(m_IsOpen ? CastleSounds.Floor3.HandleSqueakOpen : CastleSounds.Floor3.HandleSqueakClose, this.transform);
        }
    }
}
