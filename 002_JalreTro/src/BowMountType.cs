/*
 * What a character's hand holds, as far as shooting goes: nothing of use, a bow or an arrow
 * (spear).
 */
public enum BowMountType
{
    None,
    Bow,
    Spear
}
