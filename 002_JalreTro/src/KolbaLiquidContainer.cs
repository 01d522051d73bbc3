/*
 * A LiquidContainerVisual subtype that adds and overrides nothing.
 */
using UnityEngine;

public class KolbaLiquidContainer : LiquidContainerVisual
{
}
