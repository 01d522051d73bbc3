/*
 * Size class of a character.
 */
public enum CharacterSize
{
    Normal
}
