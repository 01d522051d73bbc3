/*
 * Base for components that LiquidContainer notifies through ProcessLiquidParameters whenever its
 * parameters are set or cleared; the base does nothing.
 */
using UnityEngine;

public class LiquidContainerParameterHandler : MonoBehaviour
{
    public virtual void ProcessLiquidParameters(LiquidParameters parameters)
    {

    }
}
