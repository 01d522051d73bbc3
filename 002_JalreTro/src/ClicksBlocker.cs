/*
 * An interactable whose tap handler does nothing, not even the base one.
 */
using UnityEngine;

public class ClicksBlocker : InteractableObject
{
    public override void ActionDown(Vector3 mousePosition, int index)
    {

    }
}
