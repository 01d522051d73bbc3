/*
 * Describes one ground layer: its SubLayerType, the character expression it sets, and the sound
 * and particle played when something drops on it. DoEffects plays both for a dropped transform and
 * sizes the particle to the object's bottom width. GroundSubLayersHub assigns m_Hub in its Start,
 * so GetHub returns null before then and for layers that no hub lists.
 */
using UnityEngine;
using System;

public class GroundSubLayer : MonoBehaviour {

    [SerializeField] protected SubLayerType m_SublayerType;
    [SerializeField] protected ExpressionType m_CharacterExpresion = ExpressionType.Default;
    [SerializeField] protected SoundType m_DropSound;
    [SerializeField] protected ParticleType m_DropParticle;
    [SerializeField] protected ObjectBottomType m_WidthBottomType;
    protected GroundSubLayersHub m_Hub;

    public virtual void DoEffects(Transform t, Vector3 colliderPosition)
    {
        SoundManager.Instance.CreateAudio(GetDropSound(), 0, false, t);

        // t must carry an ObjectBottom, because bot is used without a null check. Its width for
        // m_WidthBottomType is passed to every ParticleWidthByObjectBottom in the effect.
        ObjectBottom bot = t.GetComponent<ObjectBottom>();

        float width = bot.GetWidth(m_WidthBottomType);
        Vector3 offset = bot.GetOffset(m_WidthBottomType);
        // The effect point is moved 0.01 along negative z, so it does not share the collider
        // point's exact depth.
        colliderPosition += new Vector3(0,0, -0.01f);

        GameObject go = ParticleManager.CreateEffect(GetDropParticles(), colliderPosition, 2);
        // Parenting under t's parent puts the effect in the same space as the dropped object.
        go.transform.SetParent(t.parent);

        AdvancedMonoBehaviour.StaticRun<PositionBase>(go.transform, (x) =>
        {
            x.SetGamePosition(colliderPosition);
        });

        AdvancedMonoBehaviour.StaticRunChilds<ParticleWidthByObjectBottom>(go.transform, (x) =>
        {
            x.SetWidth(width);
        });
    }


    public void SetHub(GroundSubLayersHub h)
    {
        m_Hub = h;
    }

    public GroundSubLayersHub GetHub()
    {
        return m_Hub;
    }

    public SoundType GetDropSound()
    {
        return m_DropSound;
    }

    public ParticleType GetDropParticles()
    {
        return m_DropParticle;
    }

    public SubLayerType GetSubLayerType()
    {
        return m_SublayerType;
    }

    public void CalcLeftRight(GravityManager.GravityResult result, ObjectBottom bot)
    {
        // A missing collider is reported to AnalyticsManager together with the result's 2D
        // position.
        if (result.Collider == null)
            AnalyticsManager.LogException(new Exception("GroundSubLayer.CalcLeftRight collider == null"), "Position " + result.Position2d.ToString());

        // Left and right come from the collider's world bounds on x. Bounds centred at x 5 with
        // extent 2 give Left 3 and Right 7.
        Bounds b = result.Collider.bounds;
        result.Left = b.min.x;
        result.Right = b.max.x;
    }

    public ExpressionType GetCharacterExpression()
    {
        return m_CharacterExpresion;
    }

    public bool HasSoundEffect()
    {
        return !m_DropSound.IsNull();
    }
}
