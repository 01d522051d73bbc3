/*
 * Plays the scream clip. At its "Screem" key frame it forces a laugh expression on the dragon and
 * clears the force flag right after. The base class unlocks the dragon and picks a new action when
 * the clip ends.
 */
using UnityEngine;

public class SnakeDragonScreemPlacementModel : SnakeDragonAnimationPlacementModelBase
{
    public override void Construct()
    {
        StartAnimation("Screem1", 1f);
        Lock(true);
    }

    public override void AnimationKeyFrame(string key)
    {
        if (key == "Screem")
        {
            this.Run<SnakeDragonEmotions>(e =>
            {
                e.SetForcedPlay(true);
                e.PlayExpression(ExpressionType.Laugh, false);
                e.SetForcedPlay(false);
            });
        }
    }
}
