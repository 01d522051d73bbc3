/*
 * Ground the falling ball ignores until it has bounced off a marked collider; Right is a
 * serialized flag.
 */
using UnityEngine;

public class PandoraBallSkipTillCollision : PandoraBallMarker
{
	[SerializeField] public bool Right;
}
