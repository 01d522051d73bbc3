/*
 * Micro save data that holds one flag for whether the flame is on.
 */
using UnityEngine;
using UnityEngine.Networking;
 

 

public class TorchMicroSaveData : StateMicroSaveData
{
    public bool Flame;
}
