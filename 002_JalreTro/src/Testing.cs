/*
 * An AdvancedMonoBehaviour subclass that adds no members of its own.
 */
using UnityEngine;

public class Testing : AdvancedMonoBehaviour
{

}
