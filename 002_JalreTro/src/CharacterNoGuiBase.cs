/// <summary>
/// Character that never moves between panel and scene: both move overrides are empty, so m_InGui
/// keeps whatever was set.
/// </summary>
public class CharacterNoGuiBase : CharacterBase
{
    public override void MoveCharacterToGui()
    {

    }

    public override void MoveCharacterToGame()
    {

    }
}
