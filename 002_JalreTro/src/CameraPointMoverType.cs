/*
 * Movement state of CameraPointMover: still, on the way back to the base point, or on the way to
 * the game point.
 */
public enum CameraPointMoverType
{
    NoMove,
    ToBase,
    ToGame
}
