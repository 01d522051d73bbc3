/// <summary>
/// Soap item whose behaviour comes entirely from its soaping base.
/// </summary>
public class Soap : SoapingObject
{
}
