/*
 * Puts m_MaskMaterial on every non-particle renderer of a snapped object, with _UseMask set to 1
 * after snap effects and 0 on release. When m_MaterialIsMovable is set, the mask rectangles are
 * moved by the snapper's local position. Default particles take the colour of the LiquidContainer
 * on this object.
 */
using System.Linq;
using UnityEngine;


public class MaskedSnapperHolder : SnapperHolder
{
    [SerializeField] protected Material m_MaskMaterial;
    [SerializeField] protected bool m_MaterialIsMovable;
    [SerializeField] protected Vector4 m_MaterialOffset;
    [SerializeField] protected Vector4 m_MaterialOffset2;

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        ApplyMask(snapper, false);
    }

    public override void PlayEffects(Snapper snapper)
    {
        base.PlayEffects(snapper);
        ApplyMask(snapper, true);
    }

    private void ApplyMask(Snapper snapper, bool value)
    {
        var ch = snapper.GetComponentsInChildren<Renderer>().ToList();
        if (snapper.GetComponent<Renderer>() != null)
            ch.Add(snapper.GetComponent<Renderer>());
        for (int i = 0; i < ch.Count; ++i)
        {
            // Renderers that belong to particle systems are skipped and keep their own material.
            if (ch[i].GetComponent<ParticleSystem>() == null)
            {
                ch[i].material = m_MaskMaterial;
                ch[i].material.SetFloat("_UseMask", (value ? 1f : 0f));
                if (m_MaterialIsMovable)
                {
                    // The local position is subtracted so the mask stays fixed in holder space.
                    // Example: an offset x of 1 and a snapper local x of 0.25 give a _Rect x of
                    // 0.75; z and w are passed unchanged.
                    ch[i].material.SetVector("_Rect", new Vector4(m_MaterialOffset.x - snapper.transform.localPosition.x, m_MaterialOffset.y - snapper.transform.localPosition.y, m_MaterialOffset.z, m_MaterialOffset.w));
                    ch[i].material.SetVector("_Rect2", new Vector4(m_MaterialOffset2.x - snapper.transform.localPosition.x, m_MaterialOffset2.y - snapper.transform.localPosition.y, m_MaterialOffset2.z, m_MaterialOffset2.w));
                }
            }
        }
    }

    protected override GameObject PlayDefaultParticles(Transform snapper)
    {
        GameObject p = base.PlayDefaultParticles(snapper);
        if (p != null)
            this.Run<LiquidContainer>((lq) =>
            {
                Color c = lq.GetColor();
                ParticleSystem.MainModule m = p.GetComponent<ParticleSystem>().main;
                m.startColor = c;
            });
        return p;
    }
}
