/// <summary>
/// Saved state of a behaviour model: the key of its current placement model and that model's own
/// state string.
/// </summary>
public class BehaviourModelBaseMicroSaveData : StateMicroSaveData {

    public string Model;
    public string ModelParameters;

}
