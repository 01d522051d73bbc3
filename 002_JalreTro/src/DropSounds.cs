/*
 * Defines the identifier strings for sounds played when an object is dropped, with a D_ prefix.
 * The set matches the pick-up set closely and adds drop-only kinds such as Ball, BabyBed and
 * IceBox. Lookups match these values exactly, so P_Wood and D_Wood are separate keys and each
 * needs its own entry.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public static class DropSounds
{
    /// <summary>
    /// SoundType.IsNull doesn't recognise this value, because it checks only PickSounds.Null.
    /// GetCustomSound looks it up like any other key and returns null unless an entry carries this
    /// exact text.
    /// </summary>
    public static readonly string Null = "D_Null";
    public static readonly string Drop = "D_Drop";
    public static readonly string Metal = "D_Metal";
    public static readonly string Clothes = "D_Clothes";
    public static readonly string Tesla = "D_Tesla";
    public static readonly string Wood = "D_Wood";
    public static readonly string Clay = "D_Clay";
    public static readonly string Glass = "D_Glass";
    public static readonly string Plastic = "D_Plastic";
    public static readonly string Hay = "D_Hay";
    public static readonly string Book = "D_Book";
    public static readonly string Chain = "D_Chain";
    public static readonly string Keptuve = "D_Keptuve";
    public static readonly string Stone = "D_Stone";
    public static readonly string Treasure = "D_Treasure";
    public static readonly string Projectile = "D_Projectile";
    public static readonly string Shaker = "D_Shaker";
    public static readonly string Toy = "D_Toy";
    public static readonly string Ball = "D_Ball";
    public static readonly string BabyBed = "D_BabyBed";
    public static readonly string Diamond = "D_Diamond";
    public static readonly string Ice = "D_Ice";
    public static readonly string IceBox = "D_IceBox";
    public static readonly string HeavyRock = "D_HeavyRock";
    public static readonly string Gel = "D_Gel";
}
