/*
 * Chooses whether TweenPosition moves the local or the world position.
 */
public enum TweenPositionType
{
    Local,
    World
}
