/// <summary>
/// Contract for a string store addressed by key: save, load, remove, existence check.
/// </summary>
public abstract class RegistryTypeBase {
	public abstract void Save(string key, string data);

	public abstract string Load(string key);

	public abstract void Remove(string key);
	public abstract bool Exist(string key);
}
