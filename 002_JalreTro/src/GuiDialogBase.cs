/*
 * Defines a dialog that can report whether it is open and close itself.
 */
using UnityEngine;


public abstract class GuiDialogBase : AdvancedMonoBehaviour
{
    public abstract bool IsDialogOpened();
    public abstract void CloseDialog();
}
