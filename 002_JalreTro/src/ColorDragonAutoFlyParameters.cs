/*
 * Empty MonoBehaviour that adds no data or behaviour of its own.
 */
using UnityEngine;
public class ColorDragonAutoFlyParameters : MonoBehaviour
{
}
