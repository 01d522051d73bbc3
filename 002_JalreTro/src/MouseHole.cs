/*
 * Mouse in a wall hole that peeks out on a timer or on a click and plays squeaks. MousePeekOut
 * drives the two-state animation and enables the mouse's bodies only while it is out. SetStatic
 * chooses between the timed loop and a mouse held out, and enabling the object restarts the loop
 * with the mouse hidden.
 */
using System.Collections;
using UnityEngine;

public class MouseHole : InteractableObject
{
    [SerializeField]
    protected OptiTwoStateAnimationController m_Animator;
    [SerializeField]
    protected SoundType[] m_Sounds;
    [SerializeField]
    protected PhysicsBody m_EaterTransform;

    protected bool m_PeakedOut = false;
    protected bool m_Static = false;

    protected void OnEnable()
    {
        this.SetStatic(false);
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        // A click on a visible mouse also makes it squeak.
        if (m_PeakedOut)
            this.VocalSounds(true);

        this.MousePeekOut(true, false);
    }

    public void MousePeekOut(bool show, bool silent)
    {
        if (!silent)
        {
            // The peek sound plays only on an actual change of state.
            if (m_PeakedOut != show)
                SoundManager.Instance.CreateAudio(CastleSounds.Floor2.MousePeekOut, 0f, false, this.transform, true, new Volume(0.3f));
        }

        m_PeakedOut = show;

        m_Animator.Play(show, silent);

        StaticRunChilds<PhysicsBody>(m_EaterTransform, (PhysicsBody b) =>
        {
            b.EnableBy(show, this.GetHashCode().ToString());
        });
    }

    protected void EnableAutoMouseShowOut(bool on)
    {
        if (on)
        {
            // Stopping all coroutines first keeps a single timer loop running, but it also ends
            // any other coroutine on this component.
            this.StopAllCoroutines();
            this.StartCoroutine(this.MouseOutMethod());
        }
        else
            this.StopAllCoroutines();
    }

    protected IEnumerator MouseOutMethod()
    {
        while (true)
        {
            // The mouse stays hidden for a random 5 to 13 s, then stays out for 4 s, and the cycle
            // repeats.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 13f));
            this.MousePeekOut(true, false);

            yield return new WaitForSeconds(4f);
            this.MousePeekOut(false, false);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
        this.SetStatic(false);
    }

    protected void VocalSounds(bool useAnim = false)
    {
        // Integer Random.Range excludes its maximum, so this picks any of the sounds.
        int index = UnityEngine.Random.Range(0, m_Sounds.Length);

        SoundManager.Instance.CreateAudio(m_Sounds[index], 0f, false, this.transform, true);
    }

    public void SetStatic(bool s)
    {
        this.EnableAutoMouseShowOut(!s); //If it is static autoMouseShowOut is disabled
        this.MousePeekOut(s, true); //Shows mouse whenever it is static
    }
}
