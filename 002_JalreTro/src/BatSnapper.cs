/*
 * When snapped to a HidingBatHole, puts the bat into a ShrinkDestroy placement model using that
 * holder's position and rotation offsets. Any other holder gets the base snapping.
 */
using UnityEngine;

public class BatSnapper : PrimitiveCharacterSnapper
{
    protected override void SetPlacementOnSnaped(SnapperHolder snapperHolder, Transform parent, bool effect)
    {
        if(snapperHolder is HidingBatHole)
        {
            Vector3 rotation = GetRotationOffset(snapperHolder);
            Vector3 position = GetPositionOffset(snapperHolder);

            Run((BehaviourModelBase c) =>
            {
                // The bat's and the hole's effects are played from the callback passed to the
                // shrink parameters, and only when effect is true.
                c.CreatePlacementModel("ShrinkDestroy", string.Empty, new StandardMoveShrinkDestroyPlacementModelParams(parent, position, rotation, () =>
                {
                    if(effect)
                    {
                        PlayEffects(snapperHolder);
                        snapperHolder.PlayEffects(this);
                    }
                }));
            });
        }
        else
        {
            base.SetPlacementOnSnaped(snapperHolder, parent, effect);
        }
    }
}
