/*
 * On while a seat forbids eating; MouthEater then refuses food.
 */
using UnityEngine;

public class EatDecisionType : BoolDecisionType
{
}
