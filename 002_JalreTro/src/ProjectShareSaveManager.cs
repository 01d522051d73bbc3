/*
 * The singleton form of ProjectShareManagerBase: registered in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class ProjectShareSaveManager : ProjectShareManagerBase
{
    public static ProjectShareSaveManager Instance = null;

    protected void Awake()
    {
        this.InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }
}
