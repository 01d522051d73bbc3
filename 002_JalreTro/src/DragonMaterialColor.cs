/// <summary>
/// Adds no members to CompositorMaterialColor, giving dragon color targets their own component
/// type.
/// </summary>
public class DragonMaterialColor : CompositorMaterialColor
{
}
