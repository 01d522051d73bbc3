/// <summary>
/// Empty hook called by MouthEater after each eat; subclasses override Resolve.
/// </summary>
public class MouthEaterResolve : InteractableObject
{
    public virtual void Resolve()
    {

    }
}
