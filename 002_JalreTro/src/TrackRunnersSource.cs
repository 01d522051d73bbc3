/*
 * A plain track source that spawns prefab runners with the base behaviour unchanged.
 */
using UnityEngine;

public class TrackRunnersSource : TrackRunnersSourceBase
{
}
