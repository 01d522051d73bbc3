/*
 * A snap freezes the parent object's non-static bodies under this holder's hash key. Release
 * re-enables all of them before the base release, then plays a Wow expression half a second later.
 */
using UnityEngine;

public class WallDragonSnapperHolder : SnapperHolder
{

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        GetParentObject().RunChildsObjectScope<PhysicsBody>(delegate (PhysicsBody b)
        {
            if (b.GetBodyType() != PhysicsBodyType.StaticInteraction)
                b.EnableBy(false, this.GetHashCode().ToString());
        });
    }

    public override void Release(Snapper snapper)
    {
        GetParentObject().RunChildsObjectScope<PhysicsBody>(delegate (PhysicsBody b)
        {
            b.EnableBy(true, this.GetHashCode().ToString());
        });

        base.Release(snapper);

        GetParentObject().Run<CharacterEmotions>(delegate (CharacterEmotions e)
        {
            e.PlayExpressionDelayed(ExpressionType.Wow, 0.5f, false, false);
        });
    }


}
