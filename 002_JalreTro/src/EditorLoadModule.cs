/*
 * Loads level JSON for editing, either from the last-sorted .txt file in the on-disk folder
 * Assets/Resources/Save/<world>/<path> or from the FullSave registry record. Any failure to find
 * text yields JsonNotExist instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class EditorLoadModule : FullLoadModule {
	protected string m_World;
	protected string m_Path;

	public EditorLoadModule(string path, string world) {
		m_Path = path;
		m_World = world;
	}

	public override LoadResult Load() {
		string json = string.Empty;
		try {
			List<string> list = new List<string>();
			string[] files = Directory.GetFiles("Assets/Resources/Save/" + m_World + "/" + m_Path);
			foreach (string text in files) {
				if (text.EndsWith(".txt")) {
					list.Add(text);
				}
			}

			list.Sort();
			json = File.ReadAllText(list[list.Count - 1]);
		} catch (Exception) {
			return LoadResult.JsonNotExist;
		}

		return Load(json);
	}
}

public class EditorRegistryLoadModule : FullLoadModule {
	public override LoadResult Load() {
		string text = string.Empty;
		try {
			// A missing record comes back as an empty string, and a null RegistryManager.Instance
			// throws and is caught.
			text = RegistryManager.Instance.Registry().Load("FullSave");
			if (text == string.Empty) {
				return LoadResult.JsonNotExist;
			}
		} catch (Exception) {
			return LoadResult.JsonNotExist;
		}

		return Load(text);
	}
}
