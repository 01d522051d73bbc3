/*
 * Marks an object whose MeshFilter holds a polygon built for it, so the mesh optimizers can find
 * such objects and merge their meshes.
 */
using UnityEngine;

public class PolygonBuilding : MonoBehaviour
{
}
