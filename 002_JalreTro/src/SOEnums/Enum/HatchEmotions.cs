/*
 * Facial expressions of the hatching hen. It plays them as characters do (CharacterEmotions: an
 * expression clip with its sound, then back to the default face); the hen has no behaviour
 * decisions, so it is never busy.
 */
namespace SOEnums.Enum
{
    public class HatchEmotions : CharacterEmotions
    {
    }
}
