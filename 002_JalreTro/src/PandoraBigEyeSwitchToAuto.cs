/*
 * Declares a component type that adds nothing to AdvancedMonoBehaviour.
 */
using UnityEngine;

public class PandoraBigEyeSwitchToAuto : AdvancedMonoBehaviour
{
}
