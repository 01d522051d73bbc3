/*
 * Allows eating only when the eater's parent object name, after TruncateId, equals MagicFlower_M
 * and the base CanEat rules also pass.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class MashroomFoodParameters : FoodParameters
{
    public override bool CanEat(MouthEater eater)
    {
        return RegistratorNamesAndIds.TruncateId(eater.GetParentObject().name) == "MagicFlower_M" && base.CanEat(eater);
    }
}
