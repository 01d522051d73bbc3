/*
 * Characters are keyed by DynamicObject id, and MusicBandLogic reads this registry.
 */
using UnityEngine;

public class InGameCharactersRegistrator : CharacterRegistratorBase {
}
