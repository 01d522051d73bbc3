/*
 * Holds the sound table as a ScriptableObject asset made of named lists of CustomSound2 entries.
 * Each entry pairs an identifier string with either an AudioClip or a file name under a Resources
 * Audio folder. GetCustomSound finds an entry by scanning every public field that is a generic
 * List through reflection, so a new list field becomes searchable without changing the lookup.
 * SoundType wraps one identifier and folds empty input into PickSounds.Null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Sound Manager Data", menuName = "Core/Sound Manager Data", order = 1)]
public class DataSoundManager : ScriptableObject
{
    /// <summary>
    /// Returns the clip for the first entry whose m_SoundEnum equals type under ordinal string
    /// equality, or null. For example, "D_Wood" found with a clip returns that clip. Found with
    /// only a file name, it makes Resources.Load run on every such call.
    /// </summary>
    public AudioClip GetCustomSound(string type)
    {
        var array = GetType().GetFields();
        for (var i = 0; i < array.Length; i++)
        {
            try
            {
                if (array[i].FieldType.IsGenericType && array[i].FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // A List field of another element type, or a null list, throws here. The catch
                    // swallows the exception and the scan moves on to the next field.
                    var customSound = ((List<CustomSound2>)array[i].GetValue(this))
                            .FirstOrDefault(x => x.m_SoundEnum == type)
                        ;
                    if (customSound != null)
                    {
                        if (customSound.m_AudioClip != null)
                        {
                            return customSound.m_AudioClip;
                        }
                        else if (customSound.m_FileName != string.Empty)
                        {
                            var obj = (GameObject)Resources.Load("Audio/" + customSound.m_FileName);
                            if (obj != null)
                            {
                                var source = obj.GetComponent<AudioSource>();
                                if (source != null)
                                {
                                    return source.clip;
                                }
                            }
                        }

                        // A matched entry ends the search even when it yields no clip, so later
                        // lists are never consulted for the same identifier.
                        return null;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        return null;
    }

    /// <summary>
    /// The lists only organise entries, since the lookup searches them all. If an identifier
    /// appears twice, the first match found wins.
    /// </summary>
    public List<CustomSound2> m_Pick = new List<CustomSound2>();
    public List<CustomSound2> m_Drop = new List<CustomSound2>();
    public List<CustomSound2> m_Castle = new List<CustomSound2>();
    public List<CustomSound2> m_CastleF1 = new List<CustomSound2>();
    public List<CustomSound2> m_CastleF2 = new List<CustomSound2>();
    public List<CustomSound2> m_CastleF3 = new List<CustomSound2>();
    public List<CustomSound2> m_Mountain = new List<CustomSound2>();
    public List<CustomSound2> m_MountainF1 = new List<CustomSound2>();
    public List<CustomSound2> m_MountainF2 = new List<CustomSound2>();
    public List<CustomSound2> m_MountainF3 = new List<CustomSound2>();
    public List<CustomSound2> m_Forest = new List<CustomSound2>();
    public List<CustomSound2> m_ForestF1 = new List<CustomSound2>();
    public List<CustomSound2> m_ForestF2 = new List<CustomSound2>();
    public List<CustomSound2> m_RockBand = new List<CustomSound2>();
    public List<CustomSound2> m_Map = new List<CustomSound2>();
    public List<CustomSound2> m_Pandora = new List<CustomSound2>();

    public void Export(GameObject source)
    {
    }

    public void Restore()
    {
    }

    public void SyncSources()
    {
    }
}

[Serializable]
public class CustomSound2
{
    public string m_SoundEnum;
    public AudioClip m_AudioClip;
    public string m_FileName;
    public string m_FileId;
}

[Serializable]
public struct SoundType
{
    [HideLabel] public string m_SoundEnum;

    /// <summary>
    /// Null or empty input becomes PickSounds.Null, so IsNull below reports true for it.
    /// </summary>
    public SoundType(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            m_SoundEnum = PickSounds.Null;
        }
        else
        {
            m_SoundEnum = s;
        }
    }

    public bool IsNull()
    {
        return string.IsNullOrEmpty(m_SoundEnum) || m_SoundEnum == PickSounds.Null;
    }
}
