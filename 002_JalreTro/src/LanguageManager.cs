/*
 * Loads translation tables from JSON and answers text lookups for the current language. Each entry
 * is stored under the hash code of "<Language>_<key>", where the language part is written the same
 * way SystemLanguage prints its value, so GetTextValue can build the same string from the enum.
 * Load2 reads rows with one column per language, while Load1 reads nested dictionaries. Entries
 * are only added or overwritten and never removed, so a later table replaces matching keys from an
 * earlier one.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System;
using Sirenix.OdinInspector;

/// <summary>
/// One row of a table: a key plus one text per language. Empty cells are skipped on load, so those
/// lookups fall back to English.
/// </summary>
[Serializable]
public class LanguageDataEntity2
{
    public string Key;

    public string English;
    public string Arabic;
    public string French;
    public string German;
    public string Italian;
    public string Portuguese;
    public string Russian;
    public string Spanish;
    public string Lithuanian;
}
[Serializable]
public class LanguageData2
{
    public LanguageDataEntity2[] Languages;
}

public class LanguageManager : AdvancedMonoBehaviour
{
    public static LanguageManager Instance;
    protected SystemLanguage m_Language;
    protected Dictionary<int, string> m_Keys = new Dictionary<int, string>();
    protected SystemLanguage m_DefaultLanguage = SystemLanguage.English;


    protected void Awake()
    {
        this.InstanceStart(ref Instance);

        m_Language = Application.systemLanguage;

        Load();
    }
    /// <summary>
    /// MapSource is loaded after Source, so its entries win for the same language and key.
    /// </summary>
    protected void Load()
    {
        Load2(Resources.Load<TextAsset>("Language/Source").text, false);
        Load2(Resources.Load<TextAsset>("Language/MapSource").text, false);
    }
    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }
    /// <summary>
    /// The language is set before every LocalizedText in the scene is retranslated, so the texts
    /// read the new value.
    /// </summary>
    public void ChangeLanguage(SystemLanguage l, bool load)
    {
        if(load)
        {
            Load();
        }
        m_Language = l;
        LocalizedText[] texts = FindObjectsOfType<LocalizedText>();
        foreach (var t in texts)
        {
            t.Translate();
        }
    }
    /// <summary>
    /// Tries the current language, then English, and otherwise returns "???" followed by the key.
    /// For example, with the system language set to Japanese, which no table column fills, l comes
    /// back as English. The out value reports the language actually used.
    /// </summary>
    public string GetTextValue(string k, out SystemLanguage l)
    {
        l = m_Language;
        var hash = (l + "_" + k).GetHashCode();
        if (!m_Keys.ContainsKey(hash))
        {
            l = m_DefaultLanguage;
            hash = (l + "_" + k).GetHashCode();
        }
        if (m_Keys.ContainsKey(hash))
        {
            return m_Keys[hash];
        }
        return "???" + k;
    }
    /// <summary>
    /// Encoded text is converted from URL form before parsing. Any exception is logged, and rows
    /// loaded before the failure stay in place.
    /// </summary>
    public void Load2(string json, bool encoded)
    {
        try
        {
            if (encoded)
            {
                json = StringConverter.ConvertFromURL(json);
            }
            var data = JsonUtility.FromJson<LanguageData2>(json);
            foreach (var l in data.Languages)
            {
                string k = l.Key;
                if (k != null && k != string.Empty)
                {
                    LoadEntity2("English", k, l.English);
                    LoadEntity2("Arabic", k, l.Arabic);
                    LoadEntity2("French", k, l.French);
                    LoadEntity2("German", k, l.German);
                    LoadEntity2("Italian", k, l.Italian);
                    LoadEntity2("Portuguese", k, l.Portuguese);
                    LoadEntity2("Russian", k, l.Russian);
                    LoadEntity2("Spanish", k, l.Spanish);
                    LoadEntity2("Lithuanian", k, l.Lithuanian);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Couldn load languages " + e.Message);
        }
    }
    protected void LoadEntity2(string language, string k, string e)
    {
        if (e != null && e != string.Empty)
        {
            string key = language + "_" + k;
            m_Keys[key.GetHashCode()] = e;
        }
    }
    /// <summary>
    /// Expects three levels of objects; the outer key is ignored, the middle key is the language
    /// and the inner map goes from key to text. Any exception is logged, and entries read
    /// before a failure remain.
    /// </summary>
    public void Load1(string json)
    {
        try
        {
            var jsonDict = (Dictionary<string, object>)Json.Deserialize(json);
            foreach (var p in jsonDict.Keys)
            {
                var d = (Dictionary<string, object>)jsonDict[p];
                foreach (var l in d.Keys)
                {
                    var d1 = (Dictionary<string, object>)d[l];
                    foreach (var k in d1.Keys)
                    {
                        string key = l + "_" + k;
                        m_Keys[key.GetHashCode()] = (string)d1[k];
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Couldn load languages " + e.Message);
        }
    }
}
