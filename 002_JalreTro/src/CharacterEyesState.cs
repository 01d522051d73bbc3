/*
 * Eye states of CharacterEyes: Auto blinks by itself, Opened and Closed hold the eyes, and
 * Specific1 to Specific3 show the extra eye poses (children 2 to 4 of the eyes).
 */
public enum CharacterEyesState
{
    Auto,
    Opened,
    Closed,
    Specific1,
    Specific2,
    Specific3,
}
