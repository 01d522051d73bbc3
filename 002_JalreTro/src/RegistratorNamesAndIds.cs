/*
 * Creates deactivated copies of prefabs with fresh ids, builds unique ids from a base name, and
 * hands RegisterManager's static Instance to InstanceStart and InstanceStop.
 */
using UnityEngine;

public class RegistratorNamesAndIds {
	protected static int m_GlobalId;

	public static GameObject InstantiateObject(GameObject prefab, Transform t) {
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab, t.position, Quaternion.identity, t);
		gameObject.SetActive(false);
		ObjectBase component = gameObject.GetComponent<ObjectBase>();
		string text = component.GetId();
		text = TruncateId(text);
		component.SetId(GenerateId(text));
		return gameObject;
	}

	/// <summary>
	/// Strips "(Clone)" and everything from the first %, so "Tree(Clone)%5_2" becomes "Tree" and
	/// regenerated ids never stack suffixes.
	/// </summary>
	public static string TruncateId(string name) {
		name = name.Replace("(Clone)", "");
		int num = name.IndexOf("%");
		if (num >= 0) {
			name = name.Substring(0, num);
		}
		return name;
	}

	public static string GenerateId(string id) {
		id = TruncateId(id);
		if (Application.isPlaying) {
			string text;
			bool flag;
			do {
				text = id + "%" + EpochTime.GetTime().ToString() + "_" + m_GlobalId.ToString();
				flag = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>().GetObjectByKey(text) == null;
				// The static counter moves on after every try, by 10 after a collision with a
				// registered key, so the loop ends once an unused id is built.
				m_GlobalId += (flag ? 1 : 10);
			} while (!flag);
			return text;
		}

		id = id + "%" + UnityEngine.Random.Range(0, 100000);
		return id;
	}
}

public class RegisterManager : AdvancedMonoBehaviour {
	public static RegisterManager Instance;

	public RegisterManager() {
		InstanceStart(ref Instance);
	}

	protected void OnDestroy() {
		InstanceStop(ref Instance);
	}
}
