/*
 * Adds nothing to ColorDragonEmotions; it only gives that behaviour its own type.
 */
using UnityEngine;

public class WallDragonEmotions : ColorDragonEmotions
{
}
