/*
 * Tracks the spots on one character and lets soap and sponge tools change them. For each spot
 * type, a BodyEffect records which pressed tools are touching the character. While any tool is
 * recorded, UpdateMethod turns one Putos on or off every 0.1 s, chosen by distance to the tools.
 * After every change, RefreshParticles switches the matching particle controllers and runs
 * ParticlesMethod each frame. A tick that switches off the last active spot calls Cleaned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BubblesEffect : InteractableObject
{
    /// <summary>
    /// Only these keys may be reported by tools; the indexer in ColliderEnters throws
    /// KeyNotFoundException for any other type, None included.
    /// </summary>
    protected Dictionary<PutosSpriteType, BodyEffect> m_Effects = new Dictionary<PutosSpriteType, BodyEffect>();

    protected Putos[] m_Entities;
    protected Coroutine m_ParticlesCoroutine;

    protected override void Awake()
    {
        // Types backed by a plain BodyEffect get no particles; each DirtBodyEffect drives the
        // child particle controllers of its generic type.
        m_Effects[PutosSpriteType.Putos] = new DirtBodyEffect<BubblesController>(PutosSpriteType.Putos);
        m_Effects[PutosSpriteType.DirtLeaves] = new DirtBodyEffect<SmellParticlesController>(PutosSpriteType.DirtLeaves);
        m_Effects[PutosSpriteType.Hearts] = new BodyEffect();
        m_Effects[PutosSpriteType.Web] = new BodyEffect();
        m_Effects[PutosSpriteType.Fish] = new DirtBodyEffect<StinkParticlesController>(PutosSpriteType.Fish);
        m_Effects[PutosSpriteType.Cream] = new DirtBodyEffect<Cream1Controller>(PutosSpriteType.Cream);
        m_Effects[PutosSpriteType.Warms] = new BodyEffect();
        m_Effects[PutosSpriteType.Flys] = new BodyEffect();
        AutoFoundEntities();
    }

    public void AutoFoundEntities()
    {
        // includeInactive is left false, so only children active at this moment are collected and
        // parented.
        m_Entities = GetComponentsInChildren<Putos>();
        foreach (Putos p in m_Entities)
        {
            p.SetParent(this);
        }
    }

    protected void OnEnable()
    {
        RefreshInteraction();
        RefreshParticles();
    }

    public override void ColliderEnters(PhysicsBody p)
    {
        GameObject go = p.GetRoot();

        bool needRefresh = false;
        // A tool may carry both a SoapingObject and a SpongingObject, so both are checked. A tool
        // that is not pressed registers nothing, so touching without pressing leaves every spot
        // unchanged.
        go.transform.StaticRun((SoapingObject s) =>
        {
            if (s.IsPressed())
            {                
                PutosSpriteType type = s.GetSoapingType();
                m_Effects[type].Adder(true, s);
                needRefresh = true;
            }
        });

        go.transform.StaticRun((SpongingObject s) =>
        {
            if (s.IsPressed())
            {
                foreach (PutosSpriteType type in s.GetSpongingTypes())
                {
                    // The sponge is registered as a remover on each listed type, but removal then
                    // picks the nearest entity that is on, whatever its type.
                    m_Effects[type].Remover(true, s);
                }
                needRefresh = true;
            }
        });

        if (needRefresh)
        {
            RefreshInteraction();
            RefreshParticles();
        }
    }

    protected void RefreshInteraction()
    {
        // This also stops ParticlesMethod, which is why every caller runs RefreshParticles right
        // after, to restart it.
        StopAllCoroutines();

        if (m_Entities.Length == 0)
            return;

        int sum = 0;
        foreach (BodyEffect be in m_Effects.Values)
        {
            sum += be.GetActivitiesCount();
        }

        // The tick loop runs only while at least one tool is registered on some effect.
        if (sum > 0)
        {
            StartCoroutine(UpdateMethod());
        }
    }

    public override void ColliderExits(PhysicsBody p)
    {
        GameObject go = p.GetRoot();
        // On leaving, the tool is removed from every effect, not only from the types it was added
        // under; removing an absent entry from a set does nothing.
        foreach (BodyEffect be in m_Effects.Values)
        {
            go.transform.StaticRun((SoapingObject s) => {
                be.Adder(false, s);
            });
            go.transform.StaticRun((SpongingObject s) => {
                be.Remover(false, s);
            });
        }

        RefreshInteraction();
        RefreshParticles();
    }

    public void Cleaned()
    {
        RunChildsObjectScope((AchievementMarker m) =>
        {
            m.StartAchievement(AchievementType.SimpleAchievement);
        });
        Run((CharacterEmotions e) =>
        {
            e.PlayExpressionDelayed(ExpressionType.Laugh, 1.5f);
        });
    }

    protected IEnumerator UpdateMethod()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            bool hadEffect = HasBodyEffect();
            
            // At most one entity changes per tick. The first type, in dictionary order, whose
            // adders find a target or whose removers find an entity that is on acts, and then the
            // loop breaks.
            foreach (PutosSpriteType t in m_Effects.Keys)
            {
                Putos minDistanceEntity = m_Effects[t].GetMinDistanceAdderEntity(m_Entities, t);
                if (minDistanceEntity != null)
                {
                    minDistanceEntity.Active(t);
                    break;
                }

                minDistanceEntity = m_Effects[t].GetMinDistanceRemoverEntity(m_Entities);
                if (minDistanceEntity != null)
                {
                    minDistanceEntity.Active(PutosSpriteType.None);
                    break;
                }
            }

            // Cleaned fires only when some entity was on before this tick and none is on after it.
            // An entity that expires on its own between ticks leaves hadEffect false and does not
            // trigger it.
            bool noEffect = HasBodyEffect();
            if (hadEffect)
            {
                if (!noEffect)
                {
                    Cleaned();
                }
            }
        }
    }

    protected bool HasBodyEffect()
    {
        foreach (Putos e in m_Entities)
        {
            if (e.IsOn())
                return true;
        }
        return false;
    }

    public override void ResetState()
    {
        base.ResetState();
        foreach (BodyEffect be in m_Effects.Values)
        {
            be.Reset();
        }

        StopAllCoroutines();
        // Clearing the handle keeps SetParticles from stopping a coroutine that StopAllCoroutines
        // has already ended.
        m_ParticlesCoroutine = null;
    }

    public override void PostLoad() {
        base.PostLoad();
        RefreshParticles();
    }

    public void RefreshParticles()
    {
        bool atLastOne = false;
        foreach (PutosSpriteType t in m_Effects.Keys)
        {
            // has becomes true when any entity of type t is on; the overall flag becomes true when
            // any type has one.
            bool has = false;
            foreach (Putos e in m_Entities)
            {
                if (e.GetSpriteType() == t && e.IsOn())
                {
                    has = true;
                    atLastOne = true;
                    break;
                }
            }

            m_Effects[t].SetParticles(has, this);
        }

        SetParticles(atLastOne);
    }

    protected void SetParticles(bool e)
    {
        if (m_ParticlesCoroutine != null)
        {
            StopCoroutine(m_ParticlesCoroutine);
            m_ParticlesCoroutine = null;
        }
        if (e)
        {
            m_ParticlesCoroutine = StartCoroutine(ParticlesMethod());
        }
    }

    protected IEnumerator ParticlesMethod()
    {
        while (true)
        {
            // Runs every frame while any entity is on; each effect returns early unless its own
            // particles were switched on.
            foreach (BodyEffect be in m_Effects.Values)
            {
                be.ParticlesUpdate(this, m_Entities);
            }
            yield return null;
        }
    }

    public void RemoveSingleBubbleEntityFromTop()
    {
        Putos minY = null;
        float maxDistance = float.MinValue;
        // Picks the entity that is on and has the greatest world y. On a tie, the earlier one in
        // m_Entities is kept; nothing happens when no entity is on.
        foreach (Putos e in m_Entities)
        {
            if (e.IsOn())
            {
                float y = e.transform.position.y;
                if (y > maxDistance)
                {
                    minY = e;
                    maxDistance = y;
                }
            }
        }

        if (minY != null)
        {
            minY.Active(PutosSpriteType.None);
        }
    }

    public void AddRandomBubbleEntity(PutosSpriteType type)
    {
        // Selection follows m_Entities order. The first entity that is off is turned on; failing
        // that, the first entity that is on with a different type is switched to type. If every
        // entity is on with this type, nothing changes.
        foreach (Putos e in m_Entities)
        {
            if (!e.IsOn())
            {
                e.Active(type);
                RefreshParticles();
                return;
            }
        }

        foreach (Putos e in m_Entities)
        {
            if (e.IsOn())
            {
                if (e.GetSpriteType() != type)
                {
                    e.Active(type);
                    RefreshParticles();
                    return;
                }
            }
        }
    }
}
