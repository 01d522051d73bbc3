/*
 * Empty tag component derived from PandoraBallMarker; it holds no data or behaviour.
 */
using UnityEngine;

public class PandoraBallDynamicObjectsMarker : PandoraBallMarker
{
}
