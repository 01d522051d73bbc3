/*
 * Standard gravity placement with no changes and no ColorDragonLogic registration.
 */
using UnityEngine;
public class ColorDragonForcedGravityPlacementModel : StandardGravityPlacementModel
{
}
