/*
 * An object creator whose tap handler is empty, so taps never reach the base creator.
 */
using UnityEngine;

public class CrystalsIC : ObjectInstanceCreator
{
    public override void ActionDown(Vector3 mousePosition, int index)
    {

    }
}
