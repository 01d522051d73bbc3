/*
 * Tweens only the y of an object's local position, from from to to, leaving x and z as they are.
 */
using UnityEngine;

public class TweenPositionY_NoOrder : UITweener
{
    public float from;
    public float to;

    protected override void Apply(float t)
    {
        Vector3 p = transform.localPosition;
        p.y = Mathf.Lerp(from, to, t);
        transform.localPosition = p;
    }
}
