/*
 * Provides a singleton that closes every open GuiDialogBase in the scene in one call.
 */
using UnityEngine;


public class GuiDialogsManager : AdvancedMonoBehaviour
{
    public static GuiDialogsManager Instance;

    protected void Awake()
    {
        InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    // Returns true if something was closed
    public bool CloseDialogs()
    {
        bool result = false;
        // FindObjectsOfType finds only active objects, so dialogs on inactive objects are skipped.
        // The result is true when at least one dialog was closed.
        GuiDialogBase[] gs = FindObjectsOfType<GuiDialogBase>();
        foreach (var g in gs)
        {
            if (g.IsDialogOpened())
            {
                g.CloseDialog();
                result = true;
            }
        }

        return result;
    }
}
