/*
 * A fish that jumps out of the water on an Animator cycle. Init shows one randomly chosen fish
 * variant and disables its physics. StartParticle and EndParticle play a random jump sound and
 * particles, and turn the physics bodies on for the jump and off after it. RestartFish stops the
 * current jump, picks a new variant, waits 3 to 6 seconds and fires "Start". Every EnableBy call
 * uses this component's hash code as its key, so all its enables and disables are tracked under
 * one key.
 */
using System.Collections;
using UnityEngine;

public class FishJumping : InteractableObject
{
    [SerializeField] protected SoundType[] m_JumpingSounds;
    
    [SerializeField] protected PhysicsBody m_PhysicsBody;
    [SerializeField]
    protected Transform[] m_FishTransforms;


    private ParticleSystem m_StartParticle;
    private ParticleSystem m_EndParticle;
    private Animator m_Animator;

    protected override void Init()
    {
        base.Init();
        
        Transform fishTransform = transform.Find("FishAlive");
        m_StartParticle = transform.Find("JumpStartParticle").GetComponent<ParticleSystem>();
        m_EndParticle = transform.Find("JumpEndParticle").GetComponent<ParticleSystem>();
        m_Animator = GetComponent<Animator>();

        // SwapFish also points m_PhysicsBody at the chosen variant's body, so the next line
        // disables that body.
        SwapFish();
        
        m_PhysicsBody.EnableBy(false, GetHashCode().ToString());
        // The animated fish moves, so its body's broadphase cells follow it every frame.
        StartCoroutine(PhysicsRefreshMethod());
    }

    public void StartParticle()
    {
        PlayJumpSound();
        m_StartParticle.Play();
        
        // DoRoutine reaches every PhysicsBody under this transform, not only m_PhysicsBody.
        DoRoutine(true);
        m_PhysicsBody.EnableBy(true, GetHashCode().ToString());
    }

    public void EndParticle()
    {
        PlayJumpSound();
        m_EndParticle.Play();
        
        DoRoutine(false);
        m_PhysicsBody.EnableBy(false, GetHashCode().ToString());
    }

    public void RestartFish()
    {
        DoRoutine(false);
        GetComponent<Animator>().SetTrigger("Stop");
        // Cancels any pending FishJump, so repeated clicks don't queue several "Start" triggers.
        StopAllCoroutines();
        SwapFish();
        StartCoroutine(PhysicsRefreshMethod());
        StartCoroutine(FishJump());
    }

    void SwapFish()
    {
        // The integer Random.Range excludes its maximum; with 3 variants it picks 0, 1 or 2.
        int random = Random.Range(0, m_FishTransforms.Length);
        for (int i = 0; i < m_FishTransforms.Length; i++)
        {
            m_FishTransforms[i].gameObject.SetActive(random == i);

            var ph = m_FishTransforms[i].GetComponent<PhysicsBody>();
            ph.EnableBy(false, GetHashCode().ToString());
            // Every variant's body is disabled first, and only the active one becomes
            // m_PhysicsBody.
            if (random == i) m_PhysicsBody = ph;
        }
    }

    protected IEnumerator PhysicsRefreshMethod()
    {
        while (true)
        {
            m_PhysicsBody.Refresh();
            yield return null;
        }
    }

    public void PlayJumpSound()
    {
        int random = Random.Range(0, m_JumpingSounds.Length);
        
        SoundManager.Instance.CreateAudio(m_JumpingSounds[random].m_SoundEnum, 0, false, transform);
    }
    

    IEnumerator FishJump()
    {
        // The float Random.Range includes both ends, so the delay is 3 to 6 seconds.
        yield return new WaitForSeconds(Random.Range(3f, 6f));
        m_Animator.SetTrigger("Start");
    }
    
    protected void DoRoutine(bool e)
    {
        StaticRun<PhysicsBody>(transform, delegate(PhysicsBody x) { x.EnableBy(e, GetHashCode().ToString()); });
    }

    public override void ResetState()
    {
        base.ResetState();
        m_PhysicsBody.EnableBy(false, GetHashCode().ToString());
    }
}
