/*
 * Snaps an object so that its ground offset and drawn height line up with the holder's level. The
 * snap effect appears at the matching raised point and is parented so that it follows the snap
 * point.
 */
using UnityEngine;

public class WaterLevelSnapperHolder : SnapperHolderAnimation
{
    protected override void SnapSilent(Snapper snapper)
    {
        var pos = Vector3.zero;

        // The snap points drop by the ground offset plus the drawn height. PlayDefaultParticles
        // adds the same amount back to the snap point's position.
        snapper.GetParentObject().Run<ObjectBottom>(o =>
        {
            pos.y = -o.GetOffset(ObjectBottomType.Ground).y - o.GetDrawnHeight();
        });

        foreach (var i in m_SnapTransforms)
        {
            i.localPosition = pos;
        }

        base.SnapSilent(snapper);
    }

    protected override GameObject PlayDefaultParticles(Transform snapper)
    {
        var pos = snapper.parent.position;

        AdvancedMonoBehaviour.StaticRun<ObjectBottom>(snapper, o =>
        {
            pos.y += o.GetOffset(ObjectBottomType.Ground).y + o.GetDrawnHeight();
        });

        if (Parameters().m_Effect != ParticleType.Null)
        {
            var p = ParticleManager.CreateEffect(Parameters().m_Effect, pos - 0.1f * Vector3.forward, 2.0f);
            p.transform.parent = snapper.parent;
        }

        return null;
    }
}
