/*
 * Empty base type for save modules, plus a SaveManager singleton set in Awake and cleared in
 * OnDestroy.
 */
using UnityEngine;

public class SaveManagerModuleBase
{

}

public class SaveManager : AdvancedMonoBehaviour
{
    public static SaveManager Instance = null;

    protected void Awake()
    {
        InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
}
