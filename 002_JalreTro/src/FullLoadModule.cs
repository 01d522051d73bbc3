/// <summary>
/// Adds nothing to LoadModuleBase; the JSON load modules above derive from it.
/// </summary>
public class FullLoadModule : LoadModuleBase { }
