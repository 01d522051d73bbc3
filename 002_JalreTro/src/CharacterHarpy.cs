/// <summary>
/// Character whose Init is empty and skips base.Init, so no colour, limbs or head are applied.
/// </summary>
public class CharacterHarpy : Character
{
    protected override void Init()
    {
    }
}
