/*
 * Serializable container pairing a cache version string with an array of GrownUpLanguage entries.
 */
using System;

[Serializable]
public class GrownUpData
{
    public string CacheVersion;
    public GrownUpLanguage[] GrownUpStuff;
}
