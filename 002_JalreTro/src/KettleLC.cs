/*
 * Shows the pour particles of an unlimited liquid source while it pours, and hides them again on
 * end and on reset.
 */
using UnityEngine;

public class KettleLC : LiquidUnlimitedGiveContainer
{
    [SerializeField] protected ParticleSystem Particles;

    public override void StartPour(LiquidContainer slave)
    {
        base.StartPour(slave);
        EnableParticles(true);
    }

    protected void EnableParticles(bool t)
    {
        Particles.EnableEmission(t);
        // The colour is set only when emission is turned on, so the particles take the current
        // liquid colour.
        if (t)
            Particles.SetStartColor(m_LiquidColor);
    }

    public override void EndPour()
    {
        base.EndPour();
        EnableParticles(false);
    }

    public override void ResetState()
    {
        base.ResetState();
        EnableParticles(false);
    }
}
