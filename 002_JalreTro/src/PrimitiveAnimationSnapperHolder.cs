/*
 * An empty subclass that adds nothing to SnapperHolder's behaviour.
 */
using UnityEngine;

public class PrimitiveAnimationSnapperHolder : SnapperHolder
{
}
