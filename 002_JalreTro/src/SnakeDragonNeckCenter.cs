/*
 * Moves the neck target by blending an animated target with a drag target, and handles the jaw and
 * fire breath. LateUpdate eases m_AnimationFactor toward 0 or 1 at one unit per second and passes
 * the blended position to SnakeDragonNeckPosition. On every fifth fixed frame it also refreshes
 * the child physics bodies. The jaw methods remove leftover particle objects at the mouth, switch
 * the emotions open or closed, and can play a sound. Start creates the fire sound loop and turns
 * the fire off.
 */
using UnityEngine;

public class SnakeDragonNeckCenter : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform m_AnimationTarget;

    [SerializeField]
    protected Transform m_DragTarget;

    [SerializeField]
    protected SnakeDragonNeckPosition m_NeckPosition;

    [SerializeField]
    protected ParticleSystem m_Fire;

    [SerializeField]
    protected Transform m_MouthTransform;

    protected float m_AnimationFactor;
    protected float m_AnimationFactorTarget;

    protected AudioElement m_FireAudio;

    //-------------------------------------
    public void OpenJaw(bool audio)
    {
        // destroy
        m_MouthTransform.RunChilds<ParticlesLifetime>(delegate (ParticlesLifetime l)
        {
            // Removes leftover particle objects at the mouth, so effects do not carry over across
            // the jaw change.
            Destroy(l.gameObject);
        });

        // emotions
        this.Run<SnakeDragonEmotions>(delegate (SnakeDragonEmotions e) { e.Open(); });

        if (audio)
        {
            SoundManager.Instance.CreateAudio(ForestSounds.BottleOff, 0, false, transform, true);
        }
    }

    //-------------------------------------
    public void CloseJaw(bool audio)
    {
        // destroy
        m_MouthTransform.RunChilds<ParticlesLifetime>(delegate (ParticlesLifetime l)
        {
            Destroy(l.gameObject);
        });

        // emotions
        this.Run<SnakeDragonEmotions>(delegate (SnakeDragonEmotions e) { e.Close(); });

        if (audio)
        {
            SoundManager.Instance.CreateAudio(ForestSounds.BottleOn, 0, false, transform, true);
        }
    }

    //-------------------------------------
    public void SetAnimationAsTarget(bool a)
    {
        // When returning to drag control, the drag target is first moved to the neck's current
        // position with local z zeroed. This keeps the neck from jumping as the blend slides back
        // to it.
        m_AnimationFactorTarget = a ? 1 : 0;

        if (!a)
        {
            Vector3 p = m_NeckPosition.transform.position;

            m_DragTarget.position = p;
            m_DragTarget.localPosition = m_DragTarget.localPosition.SetZ(0);
        }
    }

    //-------------------------------------
    public void SetFire(bool fire)
    {
        m_Fire.EnableEmission(fire);

        // Relies on m_FireAudio, which is created in Start.
        m_FireAudio.Pause(!fire);
    }

    // Start is called before the first frame update
    public override void Start()
    {
        m_FireAudio = SoundManager.Instance.CreateAudioLoop(MountainSounds.Floor2.DragonFire, transform, true, new AudioPitch(1.6f), new Volume(0.5f));
        SetFire(false);
    }

    //-------------------------------------
    protected Vector3 GetFinalNeckPosition()
    {
        Vector3 pa = m_AnimationTarget.position;
        Vector3 pd = m_DragTarget.position;

        // A linear blend: a factor of 1 gives the pure animation target and 0 the drag target;
        // 0.25 gives 25 % animation and 75 % drag.
        Vector3 pf = m_AnimationFactor * pa + (1 - m_AnimationFactor) * pd;

        return pf;
    }

    //-------------------------------------
    private void LateUpdate()
    {
        // A full switch between the targets takes one second.
        m_AnimationFactor = Mathf.MoveTowards(m_AnimationFactor, m_AnimationFactorTarget, 1f * Time.deltaTime);

        m_NeckPosition.SetPositionOnUpdate(GetFinalNeckPosition());

        if (AdvancedTime.Instance.GetFixedFrame() % 5 == 0)
        {
            this.RunChilds<PhysicsBody>(delegate (PhysicsBody b)
            {
                b.Refresh();
            });
        }
    }
}
