/*
 * Horse character type that HorseClothes looks up on its snapper holder.
 */
using UnityEngine;

public class Horse : CharacterBase
{
}
