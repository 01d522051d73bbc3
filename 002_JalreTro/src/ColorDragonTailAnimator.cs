/*
 * Plays tail clips with "Sit" shown as "Idle", and can set the "Fly" speed so that the clip lasts
 * a given time.
 */
using UnityEngine;

public class ColorDragonTailAnimator : ColorDragonSmallAnimator
{
    public override void Play(string animation)
    {
        if (animation == "Sit")
            animation = "Idle";

        if (m_Animation!=animation && animation != string.Empty)
        {
            base.Play( animation );
            Run<Animation>( delegate( Animation a )
            {
                // On every accepted change the Fly clip is moved to 15% of its length, whichever
                // clip was requested.
                a["Fly"].time = 0.15f * a["Fly"].length;
            } );
        }
    }

    public void SetFlyLength( float length )
    {
        Run<Animation>( delegate(Animation a)
        {
            // Speed is clip length divided by the target duration; a 2 s clip asked to last 4 s
            // plays at 0.5.
            float l = a["Fly"].length / length;
            a["Fly"].speed = l;
        });
    }
}
