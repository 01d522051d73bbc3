/*
 * Brushing effect on a horse part. It drives child HorseHairController particle sets: DoEffect
 * switches them on and moves them to the brush, and FinalizeEffect switches them off. m_Enabled
 * makes the Enable call happen only once per on/off cycle. The first contact of a stroke makes the
 * parent character laugh. Init, ResetState and PostLoad all turn the effect off silently.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseBrushEffect : InteractableObject
{
    [SerializeField] protected DynamicBrushType m_Type;

    protected bool m_Enabled;

    public DynamicBrushType GetBrushType()
    {
        return m_Type;
    }

    public void DoEffect(Vector3 position, bool firstTime)
    {
        this.RunChilds<HorseHairController,ObjectBase>(delegate(HorseHairController h)
        {
            // m_Enabled is set only after every child is visited, so all children are enabled on
            // the same call, and later calls just reposition them.
            if (!m_Enabled)
            {
                h.Enable(true, false);
            }

            h.transform.position = position;
        });

        m_Enabled = true;

        if (firstTime)
        {
            GetParentObject().Run<CharacterEmotions>(delegate(CharacterEmotions em)
            {
                em.PlayExpressionDelayed(ExpressionType.Laugh);
            });
        }
    }

    public void FinalizeEffect(bool silent)
    {
        this.RunChilds<HorseHairController, ObjectBase>(delegate(HorseHairController h)
        {
            h.Enable(false, silent);
        });
        m_Enabled = false;
    }

    protected override void Init()
    {
        FinalizeEffect(true);
    }

    public override void ResetState()
    {
        FinalizeEffect(true);
    }

    public override void PostLoad()
    {
        FinalizeEffect(true);
    }

    public Dictionary<string, Color> GetColors()
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        this.RunChilds<HorseHairController, ObjectBase>(delegate(HorseHairController h)
        {
            var dict = h.GetColors();
            foreach (var t in dict.Keys)
            {
                // Children are merged in visiting order, and a later child overwrites an earlier
                // one's color for the same key.
                colors[t] = dict[t];
            }

        });

        return colors;
    }
}
