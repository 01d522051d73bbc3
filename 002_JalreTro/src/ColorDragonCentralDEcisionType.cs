/// <summary>
/// Empty subtype that ColorDragonDecition installs in place of DragonCentralBehaviourDecisionType.
/// </summary>
public class ColorDragonCentralDEcisionType : DragonCentralBehaviourDecisionType
{
}
