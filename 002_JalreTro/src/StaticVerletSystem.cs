/*
 * Adds nothing to VerletSystem; DynamicVerletSystem builds on it.
 */
using UnityEngine;

public class StaticVerletSystem : VerletSystem
{
}
