/*
 * Kinds of achievement effect that AchievementManager plays (each has its source entity with a
 * sound and a particle effect). The game names the type both as SOEnums.Enum.AchievementType and,
 * without a using, as plain AchievementType; the global alias below makes both one type, so any
 * value can be passed to AchievementMarker.StartAchievement.
 */
global using AchievementType = SOEnums.Enum.AchievementType;

namespace SOEnums.Enum
{
    public enum AchievementType
    {
        SimpleAchievement,
        MagicConvertionIntro,
        MagicConvertionOutro,
        XMasGiftUnpack,
        CharacterCreation
    }
}
