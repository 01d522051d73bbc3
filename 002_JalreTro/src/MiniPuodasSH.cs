/*
 * Runs a pot holder for food that is not a spice. Each slot is scaled down uniformly when the food
 * is wider than m_Width, then moved sideways so the food stays inside the holder's width around
 * its centre. Init saves each slot's starting position. Each snap stores its adjusted position in
 * m_Positions, and ResetState restores the saved ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniPuodasSH : WaterSnapperHolder
{
    [SerializeField] protected float m_Width; 
    /// <summary>
    /// Maps each snap transform to its index in m_Positions and m_OrentPositions.
    /// </summary>
    protected Dictionary<Transform, int> m_Indexes = new Dictionary<Transform, int>();
    protected Vector3[] m_OrentPositions;

    protected override void Init()
    {
        base.Init();
        // The arrays are sized from m_SnapTransforms but filled over m_Positions, so the two are
        // expected to have the same length.
        m_OrentPositions = new Vector3[m_SnapTransforms.Count];
        for (int i = 0; i < m_Positions.Length; ++i)
        {
            m_Indexes[m_SnapTransforms[i]] = i;
            m_OrentPositions[i] = m_Positions[i];
        }
    }

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        FoodParameters p = snapper.GetComponent<FoodParameters>();
        if (p == null) return false;
        if (p.m_IsSpices) return false;
        return base.CanSnapOnlyObjectTest(snapper);
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);

        Transform t = snapper.GetParentObject().transform.parent;
        // The snapper's parent object must sit directly under a registered slot transform; any
        // other parent throws KeyNotFoundException.
        int i = m_Indexes[t];

        float objWidth = snapper.GetComponent<ObjectBottom>().GetWidth(ObjectBottomType.Ground);
        float scaleX = 1f;
        // Example: with m_Width 2 and an object width of 4, scaleX becomes 0.5 and objWidth is
        // treated as 2.
        if (objWidth > m_Width)
        {
            scaleX = m_Width / objWidth;
            objWidth = m_Width;
        }
        t.localScale = new Vector3(scaleX, scaleX, 1f);

        // The slot returns to its saved position before clamping, so the shift from an earlier
        // snap does not build up.
        t.localPosition = m_OrentPositions[i];
        Vector3 glob = t.position;
        float offsetX = snapper.GetComponent<ObjectBottom>().GetOffset(ObjectBottomType.Ground).x;
        glob.x += offsetX;

        Vector3 holderCenter = transform.position;

        // Example: holder centre 0, m_Width 2, glob.x 0.8 and objWidth 1 put the right edge at 1.3
        // against 1.0, so delta is 0.3 and glob.x moves to 0.5.
        float delta = (glob.x + 0.5f * objWidth) - (holderCenter.x + 0.5f * m_Width);
        if (delta > 0)
        {
            glob.x -= delta;
            t.position = glob;
        }
        else
        {
            delta = (holderCenter.x - 0.5f * m_Width) - (glob.x - 0.5f * objWidth);
            if (delta > 0)
            {
                glob.x += delta;
                t.position = glob;
            }
        }
        m_Positions[i] = t.localPosition;
    }

    public override void ResetState()
    {
        base.ResetState();
        for (int i = 0; i < m_OrentPositions.Length; ++i)
        {
            // Restores each slot's saved position and sets its scale back to one.
            m_SnapTransforms[i].localPosition = m_Positions[i] = m_OrentPositions[i];
            m_SnapTransforms[i].localScale = Vector3.one;
        }
    }

    protected override GameObject PlayDefaultParticles(Transform snapper)
    {
        GameObject res = base.PlayDefaultParticles(snapper);
        GetParentObject().Run<LiquidContainer>((lq) =>
        {
            if (res == null) return;
            res.transform.RunChilds<ParticleSystem>((s) =>
            {
                ParticleSystem.MainModule m = s.main;
                m.startColor = lq.GetColor();
            });
        });
        return res;
    }
}
