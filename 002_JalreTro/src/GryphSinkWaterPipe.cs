/*
 * Water stream that mirrors its pouring state on a two-state animation and the flow particles, and
 * plays the same squeak for both directions unless silent.
 */
using UnityEngine;

public class GryphSinkWaterPipe : WaterStream
{
    [SerializeField] protected OptiTwoStateAnimationController m_Anim;
    [SerializeField] protected ParticleSystem m_WaterFlowFX;

    protected override void SetPouring(bool value, bool silent)
    {
        base.SetPouring(value, silent);

        m_Anim.Play(value, silent);
        m_WaterFlowFX.EnableEmission(value);

        if(!silent) {
            SoundManager.Instance.CreateAudio(CastleSounds.Floor3.HandleSqueakClose, this.transform);
        }
    }
}
