/*
 * Marks a holder's trigger circle; CompositorSnapper starts tracking only on entries of this type.
 */
using UnityEngine;

public class CompositorSnapperHolderPhysicsCircle : CompositorConnectionPhysicsCircle
{
}
