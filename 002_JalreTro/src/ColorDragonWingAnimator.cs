/*
 * Plays wing clips with "Sit" shown as "Idle", and sets or reads the speed and length of the "Fly"
 * clip.
 */
using UnityEngine;

public class ColorDragonWingAnimator : ColorDragonSmallAnimator
{
    [SerializeField]
    protected Animation     m_AnimationComponent;

    public override void Play(string animation)
    {
        if (animation == "Sit")
            animation = "Idle";

        base.Play( animation );
    }

    public float SetFlySpeed( float speed )
    {
        // Returns the Fly duration at the new speed, taken from the last Animation visited, or 1
        // if there is none; a length of 2 at speed 4 gives 0.5.
        float s = 1f;
        Run<Animation>( delegate( Animation a )
        {
            a["Fly"].speed = speed;
            s = a["Fly"].length / speed;
        } );

        return s;
    }

    public float GetFlyAnimationLength()
    {
        float s = 1f;
        Run<Animation>( delegate( Animation a )
        {
            s = a["Fly"].length;
        } );

        return s;
    }
}
