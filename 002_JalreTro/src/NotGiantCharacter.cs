/*
 * Character whose Init override is empty, so no setup of its own runs there.
 */
using UnityEngine;

public class NotGiantCharacter: Character
{
	protected override void Init()
	{
	}
}
