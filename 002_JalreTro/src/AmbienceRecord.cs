/*
 * One inspector entry of AmbienceManager: the volume for an ambience sound key.
 */
using System;

[Serializable]
public class AmbienceRecord
{
    public string Key;
    public float Volume = 1f;
}
