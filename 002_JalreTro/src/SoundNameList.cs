/*
 * Works like SoundList, but the entries are names of prefabs under Resources/Audio, and GetSound
 * returns the AudioSource clip of the named prefab.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoundNameList
{
    public List<string>             m_Sounds = new List<string>(); //Stored in Resources/Audio/

    private int                     m_Index = 0;

    public AudioClip GetSound()
    {
        m_Index++;
        if (m_Sounds != null && m_Sounds.Count > 0) //Grand list.
        {
            int index = m_Index % m_Sounds.Count;
            if (m_Sounds[index] != null)
            {
                // The resource is loaded on every call. A missing resource gives null, and the
                // cast requires the resource to be a GameObject. Counting matches SoundList: with
                // two names, the first call uses index 1.
                GameObject go = (GameObject)Resources.Load("Audio/" + m_Sounds[index]);
                if (go != null)
                {
                    return go.GetComponent<AudioSource>().clip;
                }
            }
        }
        return null;
    }
}
