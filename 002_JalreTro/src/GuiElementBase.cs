/*
 * Serves as the base for interface elements. Refresh does nothing here, and GuiElementsManager
 * calls it on every instance.
 */
using UnityEngine;

public class GuiElementBase : AdvancedMonoBehaviour
{
    public virtual void Refresh()
    {
    }
}
