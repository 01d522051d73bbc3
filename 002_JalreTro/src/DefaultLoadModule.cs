/*
 * Loads a world's bundled default save by passing the text of the greatest-named TextAsset under
 * Resources Save/<world>/Default to the base Load; with no assets the result is JsonNotExist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DefaultLoadModule : FullLoadModule {
	protected string m_Path;
	protected string m_World;

	public DefaultLoadModule(string world) {
		m_World = world;
	}

	public override LoadResult Load() {
		string json = string.Empty;
		try {
			List<TextAsset> list = Resources.LoadAll<TextAsset>("Save/" + m_World + "/Default").ToList();
			list.Sort((TextAsset x, TextAsset y) => y.name.CompareTo(x.name));
			json = list[0].text;
		} catch (Exception) {
			return LoadResult.JsonNotExist;
		}

		return Load(json);
	}
}
