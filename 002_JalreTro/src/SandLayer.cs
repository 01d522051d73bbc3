/*
 * Declares SandLayer as a GroundSubLayer with no added behaviour.
 */
using UnityEngine;

public class SandLayer : GroundSubLayer
{
	
}
