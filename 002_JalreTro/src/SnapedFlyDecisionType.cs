/*
 * On while a rider sits on a flying creature, which then flies instead of landing.
 */
using UnityEngine;

public class SnapedFlyDecisionType : BoolDecisionType
{
}
