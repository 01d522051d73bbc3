/*
 * Harpy's grounded post-drag fall, with behaviour identical to the standard gravity model.
 */
using UnityEngine;


public class HarpyGravityPlacementModel : StandardGravityPlacementModel { }
