/// <summary>
/// Holder whose name "SHTransBottom" aligns snappers by marker or ground bottom.
/// </summary>
public class BottomSnapperHolder : SnapperHolder
{
    public override string GetSnapperHolderTransformName()
    {
        return "SHTransBottom";
    }
}
