/*
 * Shared base type of the Opti animation components; it adds no members to CoroutineMonoBehaviour.
 */
using UnityEngine;

public class OptiAnimationBase : CoroutineMonoBehaviour {

}
