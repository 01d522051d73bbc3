/*
 * Provides a device-persistent string store: RegistryManager creates it in Init and hands it out,
 * and each key maps to one UTF-8 file under Application.persistentDataPath.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class RegistryManager : AdvancedMonoBehaviourWithInit {
	public static RegistryManager Instance;

	protected RegistryTypeBase m_Registry;

	protected void Awake() {
		InstanceStart(ref Instance);
	}

	protected void OnDestroy() {
		InstanceStop(ref Instance);
	}

	protected override void Init() {
		m_Registry = new PersistentRegistryType();
	}

	/// <summary>
	/// Returns null until Init has run.
	/// </summary>
	public RegistryTypeBase Registry() {
		return m_Registry;
	}
}

public class PersistentRegistryType : RegistryTypeBase {
	/// <summary>
	/// Overwrites any earlier value; write errors are only logged.
	/// </summary>
	public override void Save(string key, string data) {
		try {
			File.WriteAllBytes(GetPath(key), Encoding.UTF8.GetBytes(data));
		} catch (System.Exception e) {
			Debug.Log(e.Message);
		}
	}

	/// <summary>
	/// Returns an empty string both for a missing file and for a read error, which is logged.
	/// </summary>
	public override string Load(string key) {
		try {
			string path = GetPath(key);
			if (File.Exists(path)) {
				byte[] bytes = File.ReadAllBytes(path);
				return Encoding.UTF8.GetString(bytes);
			}
		} catch (System.Exception e) {
			Debug.Log(e.Message);
		}

		return string.Empty;
	}

	public override bool Exist(string key) {
		try {
			return File.Exists(GetPath(key));
		} catch (System.Exception) { }
		return false;
	}

	public override void Remove(string key) {
		try {
			string path = GetPath(key);
			if (File.Exists(path)) {
				File.Delete(path);
			}
		} catch (System.Exception e) {
			Debug.Log(e.Message);
		}
	}

	private static string GetPath(string key) {
		// For example, key FullSave maps to keychain-FullSave.dat in persistentDataPath.
		return Application.persistentDataPath + "/keychain-" + key + ".dat";
	}
}
