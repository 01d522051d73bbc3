/*
 * Marker subclass that treats the rock as a giant character.
 */
using UnityEngine;

public class GiantRock : GiantCharacter {

}
