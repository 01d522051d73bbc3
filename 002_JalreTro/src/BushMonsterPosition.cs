/// <summary>
/// A position type for the bush monster that adds nothing to DynamicPosition.
/// </summary>
public class BushMonsterPosition : DynamicPosition
{

}
