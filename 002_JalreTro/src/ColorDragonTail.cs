/// <summary>
/// Adds no members to AdvancedMonoBehaviour; only its own type.
/// </summary>
public class ColorDragonTail : AdvancedMonoBehaviour
{
}
