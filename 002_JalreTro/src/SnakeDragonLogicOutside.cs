/*
 * Carries out the world effects that the monster's animations trigger through key frames: an
 * earthquake, fire breath, and fire that destroys objects. Start caches the island and lair
 * registries, creates the fire audio loop, switches all particles off, and records each fire
 * system's base emission rate. Update then runs two timers: one shakes the quake transforms, and
 * one ramps the fire emission in and out. CanDoFire exposes whether the fire timer has run out,
 * and GetPossibleActions uses it to gate the Fire action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnakeDragonLogicOutside : InteractableObject
{
    [SerializeField]
    protected Transform[] m_QuakeTransforms;

    [SerializeField]
    protected ParticleSystem m_QuakeParticles;

    [SerializeField]
    protected ParticleSystem[] m_FireParticles;

    protected SnakeDragonRegistrator m_SnakeIslandReg;
    protected SnakeDragonLairRegistrator m_SnakeLairReg;
    protected float m_QuakeTime;
    protected float m_SinTime;

    protected float m_FireTime;
    protected float m_FireLength = 8;
    protected float m_FireInTime;

    /// <summary>
    /// Base emission rate per fire system, captured in Start. Update scales it by the fire
    /// envelope, so every system in m_FireParticles must have gone through Start first.
    /// </summary>
    protected Dictionary<ParticleSystem, float> m_FireInitialParticles = new Dictionary<ParticleSystem, float>();

    protected AudioElement m_FireAudio;

    //-------------------------------------------
    public override void Start()
    {
        base.Start();

        // This loop is resumed by DoFire and paused by Update when the fire timer ends.
        m_FireAudio = SoundManager.Instance.CreateAudioLoop(CastleSounds.FireLoop, transform, true, new Volume(6));

        m_SnakeIslandReg = RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>();
        m_SnakeLairReg = RegisterManager.Instance.GetComponent<SnakeDragonLairRegistrator>();

        m_QuakeParticles.EnableEmission(false);

        foreach (ParticleSystem ps in m_FireParticles)
        {
            var emission = ps.emission;
            m_FireInitialParticles[ps] = emission.rateOverTimeMultiplier;
            ps.EnableEmission(false);
        }
    }

    //-------------------------------------------
    protected virtual void Update()
    {
        // The shake offset is remaining time × 0.3 × sin(phase), with the phase advancing at a
        // random 10–70 per second. Since DoEarthQuake sets the time to 1, the amplitude decays
        // linearly from 0.3; for example, at 0.5 s left with sin = 1 the offset is 0.15.
        if (m_QuakeTime > 0)
        {
            m_QuakeTime -= Time.deltaTime;
            m_SinTime += UnityEngine.Random.Range(10f, 70f) * Time.deltaTime;

            float f = m_QuakeTime * 0.3f * Mathf.Sin(m_SinTime);

            // On the last frame the offset is forced to zero so the transforms come to rest at
            // their base height.
            if (m_QuakeTime <= 0)
            {
                f = 0;
                m_QuakeParticles.EnableEmission(false);
            }

            foreach (Transform t in m_QuakeTransforms)
            {
                t.localPosition = new Vector3(0, f, 0);

                // Children in a standard idle placement model, and static positions, re-read their
                // local position so they ride along with the shaking transform.
                t.RunChilds<BehaviourModelBase>(delegate (BehaviourModelBase b)
                {
                    PlacementModelBase pm = b.GetCurModel();
                    if (pm is StandardIdlePlacementModel im)
                    {
                        im.RefreshByLocalPosition();
                    }
                });

                t.RunChilds<StaticPosition>(delegate (StaticPosition sp)
                {
                    sp.RefreshByLocalPosition();
                });
            }
        }

        // Envelope for an 8 s fire: during the first half the factor ramps up as 0.5 × elapsed
        // time, reaching 1 after 2 s. During the second half it is 0.5 × remaining time, capped at
        // 1, so it fades over the final 2 s. For example, at 1 s in the factor is 0.5, and with 1
        // s left it is 0.5.
        if (m_FireTime > 0)
        {
            m_FireTime -= Time.deltaTime;
            m_FireInTime += Time.deltaTime;

            float x = Mathf.Clamp(m_FireInTime * 0.5f, 0, 1);
            float n = Mathf.Clamp(m_FireTime * 0.5f, 0, 1);

            float factor = x;

            if (m_FireTime < 0.5f * m_FireLength)
            {
                factor = n;
            }

            foreach (ParticleSystem ps in m_FireParticles)
            {
                var emission = ps.emission;
                emission.rateOverTimeMultiplier = m_FireInitialParticles[ps] * factor;
            }


            // When the timer runs out, the fire sound is paused and emission is switched off.
            if (m_FireTime <= 0)
            {
                m_FireAudio.Pause(true);

                foreach (ParticleSystem ps in m_FireParticles)
                {
                    ps.EnableEmission(false);
                }
            }
        }
    }

    //-------------------------------------------
    public void DoEarthQuake()
    {
        // Starts a one-second quake. Snapped island characters are forced out of their snapper
        // holders, and anything mounted on them is unmounted.
        m_QuakeTime = 1;
        m_QuakeParticles.EnableEmission(true);

        foreach (CharacterBase d in m_SnakeIslandReg.GetSnappedCharacters())
        {
            d.Run<Snapper>(delegate (Snapper s) 
            { 
                if (s != null)
                {
                    SnapperHolder sh = s.GetSnapperHolder();
                    if (sh != null)
                    {
                        sh.ReleaseForced();
                    }
                }
            });

            d.Run<Mount>(delegate (Mount m)
            {
                if (m != null)
                {
                    CharacterTrigger tr = m.GetTrigger();
                    if (tr != null)
                    {
                        tr.UnMountForcedAll(); 
                    }
                }
            });
        }

        SoundManager.Instance.CreateAudio(ForestSounds.Floor2.Vulcano, 0, false, transform, true);
    }

    //-------------------------------------------
    public void DoFire()
    {
        // Emission starts at zero, so the fire ramps up under Update's envelope instead of
        // appearing at full strength.
        m_FireTime = m_FireLength;
        m_FireInTime = 0;

        foreach (ParticleSystem ps in m_FireParticles)
        {
            var emission = ps.emission;
            emission.rateOverTimeMultiplier = 0;
            ps.EnableEmission(true);
            m_FireAudio.Pause(false);
        }
    }

    //-------------------------------------------
    protected void DoFireDestroy()
    {
        List<DynamicObject> destructables = m_SnakeIslandReg.GetDestructables();

        // Destroys half of the destructables, rounded down, but at least one if any exist: 5 gives
        // 2, 1 gives 1, and 0 gives none. Removing each pick from the list keeps the same object
        // from being chosen twice.
        int num = destructables.Count / 2;

        if (destructables.Count > 0 && num == 0)
            num = 1;

        for (int i = 0; i < num; i++)
        {
            int r = UnityEngine.Random.Range(0, 10000) % destructables.Count;

            DynamicObject d = destructables[r];
            destructables.RemoveAt(r);

            // Only objects with a BehaviourModelBase are destroyed. Each is freed from its snap
            // holder and from anything mounted on it, then shrunk to zero scale in place with an
            // empty completion callback.
            d.Run<BehaviourModelBase>(delegate (BehaviourModelBase m)
            {
                d.Run<Snapper>(delegate (Snapper s)
                {
                    SnapperHolder sh = s.GetSnapperHolder();
                    if (sh != null)
                    {
                        sh.ForcedRelease(s);
                    }
                });

                d.Run<Mount>(delegate (Mount s) 
                {
                    s.IsMounted();

                    if (s.IsMounted())
                    {
                        s.GetTrigger().UnMountForcedAll();
                    }
                });

                m.CreatePlacementModel("ShrinkDestroy", string.Empty, new StandardMoveShrinkDestroyPlacementModelParams(d.transform.parent, d.transform.localPosition, Vector3.zero, delegate()
                {

                }));
            });
        }
    }

    //-------------------------------------------
    public bool CanDoFire()
    {
        // True when no fire is burning.
        return m_FireTime <= 0;
    }

    //-------------------------------------------
    public override void AnimationKeyFrame(string key)
    {
        // Each key-frame name from the animations maps to one effect; any other key does nothing
        // here.
        if (key == "Quake")
        {
            DoEarthQuake();
        }

        if (key == "Fire")
        {
            DoFire();
        }

        if (key == "FireDestroy")
        {
            DoFireDestroy();
        }
    }
}
