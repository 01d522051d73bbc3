/// <summary>
/// Rebuilds the wet effect's body list once the character is assembled.
/// </summary>
public class ColorDragonWetEffect : WetEffect
{
    public void PostCharacterCreate()
    {
        m_Bodies.Clear();
        FindBodies();
    }
}
