/*
 * Micro save data that holds one flag for whether the flame is on.
 */
using UnityEngine;
 

 

public class TorchMicroSaveData : StateMicroSaveData
{
    public bool Flame;
}
