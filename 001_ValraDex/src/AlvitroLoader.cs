/*
 * Finds and loads the SDK's files in streaming assets: the entry icon config (JSON) and the icon
 * prefabs (one asset bundle each). Paths are streamingAssetsPath/folder/name.format; a path meant
 * for a URL reader (the config, the intro videos) gets the file:// scheme unless it already has a
 * scheme, as Android's jar: path does.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace ValraDex
{
    public static class AlvitroLoader
    {
        public static string GetStreamingAssetFilePath(string folder, string fileName, string fileFormat, bool isUrl)
        {
            string path = Application.streamingAssetsPath + "/" + folder + "/" + fileName + "." + fileFormat;
            if (isUrl && !path.Contains("://"))
            {
                path = "file://" + path;
            }
            return path;
        }

        /// <summary>
        /// Reads the config at the given file URL. A missing or unreadable file gives a config with
        /// no icons, so the overlay still starts.
        /// </summary>
        public static EnterIconConfig LoadEnterIconConfigWWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            EnterIconConfig config = null;
            if (File.Exists(path))
            {
                config = JsonUtility.FromJson<EnterIconConfig>(File.ReadAllText(path));
            }
            else
            {
                Debug.LogError("alvitro config not found: " + url);
            }
            if (config == null || config.itemsList == null)
            {
                config = new EnterIconConfig { itemsList = new ItemsList[0] };
            }
            return config;
        }

        /// <summary>
        /// Instantiates the named prefab from the asset bundle at path. When the bundle or prefab is
        /// not there (its art is not shipped), a blank button of that name takes the icon's place.
        /// </summary>
        public static GameObject LoadShowInstant(string path, string assetName)
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            GameObject prefab = bundle != null ? bundle.LoadAsset<GameObject>(assetName) : null;
            if (prefab == null)
            {
                Debug.LogWarning("alvitro icon not found: " + path + " " + assetName);
                return new GameObject(assetName, typeof(RectTransform), typeof(Image), typeof(Button));
            }
            GameObject icon = Object.Instantiate(prefab);
            icon.name = assetName;
            return icon;
        }
    }
}
