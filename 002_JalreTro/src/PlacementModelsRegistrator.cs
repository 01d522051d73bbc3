/*
 * The plain string-keyed registry, applied to placement models.
 */
using UnityEngine;

public class PlacementModelsRegistrator : RegisterManagerModuleBase<PlacementModelBase> {
}
