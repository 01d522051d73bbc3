/*
 * On while a seat forbids drinking; MouthDrinker then refuses drinks.
 */
using UnityEngine;

public class DrinkDecisionType : BoolDecisionType
{
}
