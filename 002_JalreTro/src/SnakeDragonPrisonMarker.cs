/*
 * An empty component with no code; only its presence on an object matters.
 */
using UnityEngine;

public class SnakeDragonPrisonMarker : MonoBehaviour
{
}
