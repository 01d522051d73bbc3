/*
 * Particle effect choices of mounts and instruments; None is "no effect" (ParticleType.Null).
 */
public static class ParticleEffectType
{
    public const ParticleType None = ParticleType.Null;
}
