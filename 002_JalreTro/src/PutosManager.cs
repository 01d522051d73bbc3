/*
 * Picks sprites, scales and expressions for a PutosSpriteType from PutosManagerEntity children. A
 * texture is matched by comparing the hash code of an entry's first sprite texture with the given
 * number. When several entries match, the last one the callback sees wins.
 */
using System;
using UnityEngine;

public class PutosManager : AdvancedMonoBehaviour
{
    public static PutosManager Instance = null;

    public PutosManager()
    {
        this.InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    public Sprite GetSprite(PutosSpriteType t, int texture)
    {
        Sprite s = null;
        RunChilds<PutosManagerEntity>((e) => {
            if(e.m_Type == t && e.m_Sprites.Length > 0 && e.m_Sprites[0].texture.GetHashCode() == texture)
            {
                // The integer Random.Range excludes its upper bound, and the modulo maps the draw
                // onto a valid sprite index.
                s = e.m_Sprites[UnityEngine.Random.Range(0, 1000000) % e.m_Sprites.Length];
            }
        });
        return s;
    }

    public float GetScale(PutosSpriteType t, int texture)
    {
        float s = 1.0f;
        RunChilds<PutosManagerEntity>((e) => {
            if (e.m_Type == t && e.m_Sprites.Length > 0 && e.m_Sprites[0].texture.GetHashCode() == texture)
            {
                // Example: min 0.8, max 1.2 and a draw of 500 gives 0.8 + 0.5*0.4 = 1.0. The draw
                // tops out at 999, so the maximum itself is never reached.
                s = e.m_MinScale + UnityEngine.Random.Range(0, 1000) / 1000.0f * (e.m_MaxScale - e.m_MinScale);
            }
        });
        return s;
    }

    public ExpressionType GetEmotion(PutosSpriteType t)
    {
        // A type with no matching entry yields ExpressionType.Default.
        ExpressionType s = ExpressionType.Default;
        RunChilds<PutosManagerEntity>((e) => {
            if (e.m_Type == t)
            {
                s = e.m_Emotion;
            }
        });
        return s;
    }
}
