/// <summary>
/// Refuses a plate that already holds food, either in its own holder or in its alternate holder;
/// every other object falls through to the base snap test.
/// </summary>
public class PickNickBoxSnapperHolder : SnapperHolder
{
    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        PlateFoodSnapperHolder plate = snapper.GetComponent<PlateFoodSnapperHolder>();
        if(plate != null)
        {
            if(plate.GetAnySnappedSnapper() != null)
            {
                return false;
            }
            if(plate.GetAlternateSnapperHolder().GetAnySnappedSnapper() != null)
            {
                return false;
            }
        }

        return base.CanSnapOnlyObjectTest(snapper);
    }
}
