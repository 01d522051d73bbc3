/*
 * Shows a dripping wet-particle effect over the object's static ground circles and capsules, and
 * moves the emitter to a random spot on them every frame. Init collects those bodies once and
 * turns their total area into an emission rate. SetOn(true) spawns a fresh particle child at that
 * rate and starts a coroutine that re-places it each frame. Turning the effect off, resetting it
 * or calling Cleaned destroys the particles, which also stops that coroutine, and Cleaned then
 * starts the child achievement markers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class WetEffect : Simple2StatesObject
{
    [SerializeField]
    protected float m_RateMul = 1.0f;

    /// <summary>
    /// Bodies that RandomizePoint favours: when the array is not empty, every third placement picks
    /// one of these instead of a collected body.
    /// </summary>
    [SerializeField]
    public PhysicsBody[] m_ImportantBodies;

    protected ParticleSystem m_WetEffect;
    /// <summary>
    /// Filled once by FindBodies; RandomizePoint does nothing while it is empty.
    /// </summary>
    protected List<PhysicsBody> m_Bodies = new List<PhysicsBody>();
    /// <summary>
    /// Counts placements so that every third one can go to an important body.
    /// </summary>
    protected int m_Count = 0;
    protected int m_Rate;

    protected bool m_ContinuesOn = false;

    protected override void Init()
    {
        base.Init();

        FindBodies();
    }

    protected void FindBodies()
    {
        // Keeps only static-ground single circles and capsules, excluding selection bodies,
        // because RandomizePoint can place points on those two shapes only.
        RunChilds((PhysicsBody b) =>
        {
            if(b.GetBodyType() == BodyType.StaticGround)
            {
                if(b is PhysicsSingleCircle || b is PhysicsCapsule)
                {
                    if(!(b is PhysicsSelectionBody))
                        m_Bodies.Add(b);
                }
            }
        });

        CalcRate();
    }

    protected void CalcRate()
    {
        float area = 0.0f;

        foreach (PhysicsBody b in m_Bodies)
            area += b.GetArea();

        // Example: a total area of 2 with m_RateMul 1 gives 22 particles per second; the cast
        // truncates, so a tiny area yields 0.
        m_Rate = (int)(area * 11f * m_RateMul);
    }

    protected override void SetOn(bool on, bool silent)
    {
        base.SetOn(on, silent);

        // Destroying any existing effect first keeps repeated SetOn calls from stacking emitters
        // or coroutines.
        DestroyParticles();

        if(on)
        {
            GameObject obj = ParticleManager.CreateEffect(ParticleType.WetParticle, new Vector3(-0.13f, 0.44f, -0.01f), Vector3.one, transform);
            m_WetEffect = obj.GetComponent<ParticleSystem>();

            m_WetEffect.EmitionRateOverTime(m_Rate);

            RandomizePoint();
            StartCoroutine(UpdatePointMethod());
        }
    }

    public override void ResetState()
    {
        base.ResetState();

        DestroyParticles();

        m_ContinuesOn = false;
    }

    protected void DestroyParticles()
    {
        if(m_WetEffect != null)
        {
            GameObjectHelper.SafeDestroyObject(m_WetEffect.gameObject);
            m_WetEffect = null;

            // Also stops the placement coroutine, but only when an effect existed.
            StopAllCoroutines();
        }
    }

    protected void RandomizePoint()
    {
        if(m_WetEffect != null && m_Bodies.Count > 0)
        {
            // Random direction with each component in [-0.5, 0.5), normalized to unit length; if
            // both draws are 5000 the vector is zero and stays zero.
            Vector3 disp = new Vector3(Random.Range(0, 10000) / 10000.0f - 0.5f, Random.Range(0, 10000) / 10000.0f - 0.5f);
            disp.Normalize();

            Vector3 center = transform.position;
            int index = Random.Range(0, m_Bodies.Count);

            PhysicsBody point = m_Bodies[index];

            ++m_Count;

            // On calls 3, 6, 9 and so on, the pick is overridden with an important body.
            if(m_Count % 3 == 0 && m_ImportantBodies.Length > 0)
            {
                point = m_ImportantBodies[Random.Range(0, 10000) % m_ImportantBodies.Length];
            }

            if(point is PhysicsSingleCircle)
            {
                var circle = (PhysicsSingleCircle)point;

                // The offset is up to 85% of the radius, so a radius-1 circle with a draw of 0.5
                // puts the emitter 0.425 from its centre.
                float factor = Random.Range(0, 10000) / 10000.0f * circle.GetRadius() * 0.85f;

                Vector3 loc = circle.transform.position - center;
                
                disp *= factor;

                loc += disp;

                loc.z = -0.25f;

                m_WetEffect.transform.localPosition = loc;
            }
            else if(point is PhysicsCapsule)
            {
                var capsule = (PhysicsCapsule)point;

                Vector3 a = capsule.GetA().transform.position - center;
                Vector3 b = capsule.GetB().transform.position - center;

                float factor = Random.Range(0, 10000) / 10000.0f;

                // Linear blend along the capsule core: factor 1 gives end A and factor 0 gives end
                // B.
                Vector3 loc = a * factor + (1f - factor) * b;

                // Sideways scatter stays within 30% of the radius, so the drops sit near the core
                // line.
                float factorH = Random.Range(0, 10000) / 10000.0f * capsule.GetRadius() * 0.3f;

                disp *= factorH;

                loc += disp;

                loc.z = -0.12f;

                m_WetEffect.transform.localPosition = loc;
            }

            // Ground level is this object's position plus any ObjectBottom ground offset found on
            // the parent object.
            Vector3 groundPosition = transform.position;

            GetParentObject().Run((ObjectBottom ob) =>
            {
                groundPosition += ob.GetOffset(ObjectBottomType.Ground);
            });

            Vector3 disp3 = m_WetEffect.transform.position - groundPosition;

            var main = m_WetEffect.main;
            // Lifetime grows with height above the ground: a point 2 units up gives 0.6 s, and
            // points at or below the ground give 0.
            main.startLifetime = Mathf.Max(disp3.y, 0f) * 0.3f;
        }
    }

    protected IEnumerator UpdatePointMethod()
    {
        while (true)
        {
            RandomizePoint();

            yield return null;
        }
    }

    /// <summary>
    /// Switches the effect off, then starts a SimpleAchievement with 0.5 on each AchievementMarker
    /// in the object scope.
    /// </summary>
    public void Cleaned()
    {
        SetOn(false);

        RunChildsObjectScope((AchievementMarker m) =>
        {
            m.StartAchievement(AchievementType.SimpleAchievement, 0.5f);
        });
    }

    public bool IsContinuesOn()
    {
        return m_ContinuesOn;
    }

    public void SetContinuesOn(bool c)
    {
        m_ContinuesOn = c;
    }

    /// <summary>
    /// Inspector button that switches the effect on by hand.
    /// </summary>
    [Button("Set Effect")]
    public void Set()
    {
        SetOn(true);
    }
}
