/*
 * The Hermite line through transforms used on the dragons' bodies. It draws as LineOnTransforms
 * does; scripts aiming a head along the line read GetPreEndPosition from it.
 */
public class AdvancedLineOnTransforms : LineOnTransforms
{
}
