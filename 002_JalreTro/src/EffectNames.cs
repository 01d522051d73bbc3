/*
 * Named particle effects of snapper holders; None is "no effect" (ParticleType.Null).
 */
public static class EffectNames
{
    public const ParticleType None = ParticleType.Null;
}
