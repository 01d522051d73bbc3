/*
 * Defines the identifier strings for sounds played when an object is picked up, one per material
 * or object kind, each prefixed P_. Code passes these values to DataSoundManager.GetCustomSound,
 * which matches the exact text against stored entries. Changing a value therefore breaks the link
 * to existing data, while renaming a field does not.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public static class PickSounds
{
    /// <summary>
    /// SoundType's constructor turns a null or empty string into this value, and SoundType.IsNull
    /// treats it, like an empty string, as no sound.
    /// </summary>
    public static readonly string Null = "P_Null";
    public static readonly string Pick = "P_Pick";
    public static readonly string Metal = "P_Metal";
    public static readonly string Clothes = "P_Clothes";
    public static readonly string Tesla = "P_Tesla";
    public static readonly string Wood = "P_Wood";
    public static readonly string Clay = "P_Clay";
    public static readonly string Glass = "P_Glass";
    public static readonly string Plastic = "P_Plastic";
    public static readonly string Hay = "P_Hay";
    public static readonly string Book = "P_Book";
    public static readonly string Chain = "P_Chain";
    public static readonly string Spray = "P_Spray";
    public static readonly string Tool = "P_Tool";
    public static readonly string Stone = "P_Stone";
    public static readonly string Treasure = "P_Treasure";
    public static readonly string Projectile = "P_Projectile";
    public static readonly string Car = "P_Car";
    public static readonly string Shaker = "P_Shaker";
    public static readonly string Toy = "P_Toy";
    public static readonly string DiamondBig1 = "P_DiamondBig1";
    public static readonly string DiamondBig2 = "P_DiamondBig2";
    public static readonly string DiamondBig3 = "P_DiamondBig3";
    public static readonly string Diamond = "P_Diamond";
    public static readonly string Ice = "P_Ice";
    public static readonly string HeavyRock = "P_HeavyRock";
    public static readonly string Gel = "P_Gel";
}
