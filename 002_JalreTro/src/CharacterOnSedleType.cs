/*
 * Boolean decision flag that HorseSHA sets while a rider sits in the saddle.
 */
using UnityEngine;

public class CharacterOnSedleType : BoolDecisionType
{

}
