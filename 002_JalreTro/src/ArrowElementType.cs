/*
 * Element of an arrow. The value is also the index of the arrow's visual child, and a bow whose
 * element is above Default changes the look of the arrow it shoots.
 */
public enum ArrowElementType
{
    Default
}
