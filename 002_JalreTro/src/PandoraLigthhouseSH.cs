using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
/// <summary>
/// Lamp holder that fades all its light shapes out whenever the light changes. If the light is on,
/// it fades in the shape picked by the snapped item, then gives every shape the new color.
/// </summary>
public class PandoraLigthhouseSH : LampSH
{
    [SerializeField]
    protected PandoraLighthouseEntity[] m_Types;

    protected override void EnableLight(bool value, Color color, Snapper snapper)
    {
        base.EnableLight(value, color, snapper);
        PandoraLighthouseEntity[] types = m_Types;
        foreach (PandoraLighthouseEntity pandoraLighthouseEntity in types)
        {
            pandoraLighthouseEntity.Enable(false);
        }
        if (value)
        {
            int num = CalcLightFormIndex(snapper);
            m_Types[num].Enable(true);
        }
        PassColor(color);
    }

    protected void PassColor(Color color)
    {
        PandoraLighthouseEntity[] types = m_Types;
        foreach (PandoraLighthouseEntity pandoraLighthouseEntity in types)
        {
            pandoraLighthouseEntity.SetColor(color);
        }
    }

    protected int CalcLightFormIndex(Snapper snapper)
    {
        int result = 0;
        Diamond component = snapper.GetComponent<Diamond>();
        if (component != null)
        {
            // The Diamond size, cast to int, is used directly as an index into m_Types. An item
            // without a Diamond uses shape 0.
            result = (int)component.GetSize();
        }
        return result;
    }
}
