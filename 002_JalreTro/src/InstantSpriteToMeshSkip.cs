/*
 * Marker component whose object's sprites are left out by InstantSpriteToMeshOptimization.
 */
using UnityEngine;

public class InstantSpriteToMeshSkip : MonoBehaviour {
}
