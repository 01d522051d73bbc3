/*
 * Packs a colour into one uint for save data and back, 8 bits per channel in the order
 * 0xRRGGBBAA: opaque red is 0xFF0000FF. Channels are clamped to 0..1 and rounded to the nearest of
 * 256 steps, so a round trip can move a channel by up to 1/510.
 */
using UnityEngine;

public static class ColorConverter
{
    public static uint Convert(this Color c)
    {
        return (Channel(c.r) << 24) | (Channel(c.g) << 16) | (Channel(c.b) << 8) | Channel(c.a);
    }

    public static Color Convert(this uint u)
    {
        return new Color(((u >> 24) & 0xFF) / 255f, ((u >> 16) & 0xFF) / 255f, ((u >> 8) & 0xFF) / 255f, (u & 0xFF) / 255f);
    }

    static uint Channel(float f)
    {
        return (uint)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
    }
}
