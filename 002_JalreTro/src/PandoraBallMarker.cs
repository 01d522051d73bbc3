/*
 * Empty base component shared by every ball marker tag; it holds no data.
 */
using UnityEngine;

public class PandoraBallMarker : MonoBehaviour
{
}
