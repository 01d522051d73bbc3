/*
 * Marks a post-drag flight started by a rider snapping on: the flight is four times slower.
 */
using UnityEngine;

public class DragonPostDragPlacementModelParams : PlacementModelBaseParams
{
}
