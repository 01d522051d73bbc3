/// <summary>
/// Plays leg clips through the base crossfade, showing "Sit" as "Lay".
/// </summary>
public class ColorDragonLegsAnimator : ColorDragonSmallAnimator
{
    public override void Play(string animation)
    {
        if (animation == "Sit")
            animation = "Lay";

        base.Play( animation );
    }
}
