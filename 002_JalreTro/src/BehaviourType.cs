/*
 * Event keys under which behaviour models register their placement models (Add(key, type)).
 */
public static class BehaviourType
{
    public const string InputDown = "InputDown";
}
