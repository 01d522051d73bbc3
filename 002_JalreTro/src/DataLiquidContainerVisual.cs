/*
 * Visual variant of the liquid container asset, with the same fields and its own asset menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Liquid Container Visual Data", menuName = "GamePlay/Liquid Container Visual", order = 1)]
public class DataLiquidContainerVisual : DataLiquidContainer
{

}
