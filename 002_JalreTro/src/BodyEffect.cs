/*
 * Records which tool components are adding or removing one kind of spot, and finds the entity
 * nearest to them; subclasses add particle behaviour through SetParticles and ParticlesUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyEffect 
{
    /// <summary>
    /// Sets, so a tool registered twice counts once; GetActivitiesCount sums both sets.
    /// </summary>
    protected HashSet<MonoBehaviour> m_Adders = new HashSet<MonoBehaviour>();
    protected HashSet<MonoBehaviour> m_Removers = new HashSet<MonoBehaviour>();

    protected bool m_ParticlesOn;

    public virtual void Adder(bool add, MonoBehaviour o)
    {
        if (add)
        {
            m_Adders.Add(o);
        }
        else
        {
            m_Adders.Remove(o);
        }
    }

    public virtual void Remover(bool add, MonoBehaviour o)
    {
        if (add)
        {
            m_Removers.Add(o);
        }
        else
        {
            m_Removers.Remove(o);
        }
    }

    public int GetActivitiesCount()
    {
        return m_Adders.Count + m_Removers.Count;
    }

    public virtual void Reset()
    {
        m_Adders.Clear();
        m_Removers.Clear();
    }

    public Putos GetMinDistanceAdderEntity(Putos[] entities, PutosSpriteType effect)
    {
        //сначала off проверяем
        float minDistance = float.MaxValue;
        Putos result = null;
        // Every adder is compared with every entity that is off, keeping the single closest pair,
        // with distance measured in x and y only. For example, an adder at (0,0) with off entities
        // at (1,0) and (0,2) picks the one at (1,0).
        foreach (MonoBehaviour e in m_Adders)
        {
            Vector2 wPos = e.transform.position;
            foreach (Putos p in entities)
            {
                if (!p.IsOn())
                {
                    Vector2 pPos = p.transform.position;
                    float pDistance = Vector2.Distance(wPos, pPos);

                    if (pDistance < minDistance)
                    {
                        minDistance = pDistance;
                        result = p;
                    }
                }
            }
        }

        // Runs only when no entity is off. It chooses the closest entity that is on with a
        // different type, so a spot is recoloured rather than added. With no adders the result
        // stays null.
        if (result == null)
        {
            foreach (MonoBehaviour e in m_Adders)
            {
                Vector2 wPos = e.transform.position;
                foreach (Putos p in entities)
                {
                    if (!p.IsOn())
                        continue;

                    if (p.GetSpriteType() == effect)
                        continue;

                    Vector2 pPos = p.transform.position;
                    float pDistance = Vector2.Distance(wPos, pPos);

                    if (pDistance < minDistance)
                    {
                        minDistance = pDistance;
                        result = p;
                    }
                }
            }
        }

        return result;
    }

    public Putos GetMinDistanceRemoverEntity(Putos[] entities)
    {
        float minDistance = float.MaxValue;
        Putos result = null;
        // Returns the nearest entity that is on to any remover, whatever its type; the result is
        // null when there are no removers or no entity is on.
        foreach (MonoBehaviour e in m_Removers)
        {
            Vector2 wPos = e.transform.position;
            foreach (Putos p in entities)
            {
                if (p.IsOn())
                {
                    Vector2 pPos = p.transform.position;
                    float pDistance = Vector2.Distance(wPos, pPos);

                    if (pDistance < minDistance)
                    {
                        minDistance = pDistance;
                        result = p;
                    }
                }
            }
        }

        return result;
    }

    public virtual void SetParticles(bool e, BubblesEffect be)
    {
        // The base only records the flag, and its ParticlesUpdate does nothing, so effects built
        // directly from this class show no particles.
        m_ParticlesOn = e;
    }

    public virtual void ParticlesUpdate(BubblesEffect be, Putos[] entities)
    {
    }
}
