/*
 * Body types by role. StaticGround bodies are those that meet static things: the
 * PhysicsBodyType.StaticInteraction bodies that shape an object's body.
 */
public static class BodyType
{
    public const PhysicsBodyType StaticGround = PhysicsBodyType.StaticInteraction;
}
