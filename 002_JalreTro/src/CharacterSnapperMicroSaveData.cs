/*
 * Snapper state save data that also stores an animation name.
 */
using UnityEngine;

public class CharacterSnapperMicroSaveData : StateMicroSaveData
{
    public string Animation;
}
