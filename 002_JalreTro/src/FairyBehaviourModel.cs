/// <summary>
/// On construction, registers the ClockLeave entry, mapped to FairyClockLeavePlacementModel.
/// </summary>
public class FairyBehaviourModel : LeviathandCharacterBehaviourModel
{
    public FairyBehaviourModel()
    {
        Add("ClockLeave", typeof(FairyClockLeavePlacementModel), null);
    }
}
