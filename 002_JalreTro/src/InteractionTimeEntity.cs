/// <summary>
/// A plain holder for a single time value.
/// </summary>
public class InteractionTimeEntity
{
    public float m_Time;
}
