/*
 * On each enable, jumps the first clip of the Animation component to a random time within its
 * length.
 */
using UnityEngine;
using System.Linq;

public class AnimationRandomStart : MonoBehaviour
{
    private Animation anim;

    void OnEnable()
    {
        anim = GetComponent<Animation>();
        AnimationState state = anim.Cast<AnimationState>().First();
        state.time = Random.Range(0, state.length);
    }
}
