/*
 * Body types as masks for filtering physics bodies. None is the type of a body that belongs to no
 * category (PhysicsBodyType.Undefined).
 */
public static class PhysicsBodyMaskType
{
    public const PhysicsBodyType None = PhysicsBodyType.Undefined;
}
