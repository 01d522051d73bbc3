/*
 * Adds four integers, Sprout, Mustashe, Color and Size, to the state micro save data, and is
 * marked Serializable so they are stored with it.
 */
using System;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
[Serializable]
public class PandoraMashroomMicroSaveData : StateMicroSaveData
{
    public int Sprout;
    public int Mustashe;
    public int Color;
    public int Size;
}
