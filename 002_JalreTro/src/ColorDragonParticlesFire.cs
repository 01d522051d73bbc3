/*
 * Uses the base fire behaviour unchanged: particles, fading lines and a looping sound.
 */
using UnityEngine;

public class ColorDragonParticlesFire : ColorDragonFireBase
{
}
