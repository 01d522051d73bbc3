/*
 * Ignores touches entirely, so it never creates items or sets pressed on ActionDown.
 */
using UnityEngine;

public class ObjectInstanceCreatorNoClick : ObjectInstanceCreator
{
    public override void ActionDown(Vector3 mousePosition, int index)
    {

    }
}
