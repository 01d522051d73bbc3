/*
 * A named anchor on a character; DepartObject matches it by Name to reparent a prop.
 */
using UnityEngine;

public class DepartMarker : MonoBehaviour
{
    [SerializeField]
    public string Name;
}
