/*
 * Empty marker component; only its presence on a GameObject has any meaning.
 */
using UnityEngine;

public class ColorDragonFallSpaceMarker : MonoBehaviour
{
}
