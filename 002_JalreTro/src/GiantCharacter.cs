/*
 * Marker subclass of CharacterBase that gives giant characters their own type.
 */
using UnityEngine;

public class GiantCharacter : CharacterBase {

}
