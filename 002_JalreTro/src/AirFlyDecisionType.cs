/*
 * On while a flying creature must stay in the air after a drop, as the Leviathan models decide.
 */
using UnityEngine;

public class AirFlyDecisionType : BoolDecisionType
{
}
