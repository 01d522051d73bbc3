/*
 * On while the right hand is busy (a seat keeps it): that hand's trigger and the body trigger take
 * nothing.
 */
using UnityEngine;

public class RightHandDecisionType : BoolDecisionType
{
}
