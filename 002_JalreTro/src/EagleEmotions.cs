/*
 * Uses the "Laugh" clip when the base class finds no clip for the requested emotion; the result is
 * still null if "Laugh" has no clip either.
 */
using UnityEngine;

public class EagleEmotions : CharacterEmotions
{
    protected override AnimationClip GetClipByType(string typeS)
    {
        AnimationClip c = base.GetClipByType(typeS);

        if (c == null)
        {
            c = base.GetClipByType("Laugh");
        }

        return c;
    }

}
