/// <summary>
/// Sponge item whose behaviour comes entirely from its sponging base.
/// </summary>
public class Sponge : SpongingObject
{
}
