/*
 * Flies its entities in the main capsule while active and brings them home after release.
 * Active(false) switches them to the land capsule, and after m_ReturnDelay seconds Update moves
 * each entity to its initial local position at m_ReturnSpeed. Once all have arrived, the hub goes
 * inactive, stops the animations and pauses the loop sound. IsEnabled lets entities simulate
 * themselves only while the hub is active and before the return movement takes over.
 */
using UnityEngine;

public class RandomZigZagReturnHub : RandomZigZagFlyHub
{
    [SerializeField]
    protected float m_ReturnDelay = 7f;

    [SerializeField]
    protected float m_ReturnSpeed = 0.5f;

    [SerializeField]
    protected PhysicsCapsule m_PhysicsBodyLand;

    [SerializeField]
    protected SoundType m_FliesSound;

    protected bool m_Return = true;
    protected bool m_Active = false;
    protected float m_Delay;
    protected float m_Speed;
    protected PhysicsCapsule m_CurBody;
    protected AudioElement m_Audio;
    
    protected override void Init()
    {
        base.Init();

        // The hub starts in return mode with zero delay and speed 50, so the first Update moves
        // the entities home almost at once.
        m_CurBody = m_PhysicsBodyLand;

        foreach(var r in GetComponentsInChildren<RandomZigZagEntity>(true))
        {
            r.Start();
        }

        m_Return = true;
        m_Speed = 50f;

        m_Audio = SoundManager.Instance.CreateAudioLoop(m_FliesSound, transform);
    }

    protected override void PassAlpha(float a)
    {
        // Ignores the fade value, so the entities are always fully opaque.
        base.PassAlpha(1f);
    }

    public void Active(bool on)
    {
        if(on)
        {
            m_CurBody = m_PhysicsBody;

            // Reseeds the entities from their current positions only when they were not already
            // simulating, so an ongoing flight is not reset.
            if(!IsEnabled())
            {
                foreach(var r in GetComponentsInChildren<RandomZigZagEntity>(true))
                {
                    r.StartPosition();
                }
            }

            SetAnimation(true);

            m_Active = true;
            // The largest possible delay keeps a pending return from counting down while the hub
            // is held.
            m_Delay = float.MaxValue;

            if(m_Audio != null)
                m_Audio.Pause(false);
        }
        else
        {
            m_Return = true;
            // Entities keep flying for m_ReturnDelay seconds, now in the land capsule, before
            // being moved home; at speed 0.5, an entity 1 unit away then takes 2 s.
            m_Delay = m_ReturnDelay;
            m_Speed = m_ReturnSpeed;

            m_CurBody = m_PhysicsBodyLand;
        }

        foreach(var r in GetComponentsInChildren<RandomZigZagEntity>(true))
        {
            // Every entity rereads GetBody so the capsule switch applies to it.
            r.RefreshBody();
        }
    }

    public override bool IsEnabled()
    {
        return m_Active && (!m_Return || m_Delay >= 0f);
    }

    protected void Update()
    {
        if(m_Return)
        {
            m_Delay -= Time.deltaTime;

            if(m_Delay < 0f)
            {
                bool changable = false;

                foreach(var r in GetComponentsInChildren<RandomZigZagEntity>(true))
                {
                    Vector3 pos = r.transform.localPosition;
                    Vector3 target = r.GetInitialLocalPosition();

                    // Within 0.005 the entity snaps home; while any entity still moves, the hub
                    // stays in return mode.
                    if(Vector2.Distance(pos, target) < 0.005f)
                    {
                        pos = target;
                    }
                    else
                    {
                        pos = Vector3.MoveTowards(pos, target, m_Speed * Time.deltaTime);
                        changable = true;
                    }
                    
                    r.transform.localPosition = pos;
                }

                if(!changable)
                {
                    m_Return = false;
                    m_Active = false;
                    SetAnimation(false);

                    if(m_Audio != null)
                        m_Audio.Pause(true);
                }
            }
        }
    }

    public override PhysicsCapsule GetBody()
    {
        // Falls back to the land capsule, so a call made before Init assigns m_CurBody still
        // returns a body.
        if(m_CurBody == null)
        {
            m_CurBody = m_PhysicsBodyLand;
        }

        return m_CurBody;
    }

    protected void SetAnimation(bool a)
    {
        foreach(var r in GetComponentsInChildren<RandomZigZagEntityWithAnimation>(true))
        {
            r.EnableAnimation(a);
        }
    }
}
