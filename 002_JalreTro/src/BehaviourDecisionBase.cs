/*
 * Component holding the decision objects of one character: flags that mounts, holders and
 * placement models switch on and off, plus one central decision that turns them into the
 * character's main animation. Subclasses fill the set in their constructor with Add and Remove.
 * Get returns the latest added decision of a type, so a subclass can add a specialised version
 * over a general one. A flag change asks the current placement model to refresh its animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class BehaviourDecisionBase : InteractableObject
{
    /// <summary>
    /// Built by the constructors, not serialized; a copy builds its own set.
    /// </summary>
    [System.NonSerialized]
    protected List<BoolDecisionType> m_Decisions = new List<BoolDecisionType>();

    /// <summary>
    /// A copy made field by field (Instantiate) may still share the original's decision objects;
    /// it takes its own.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_Decisions.Count; i++)
        {
            m_Decisions[i] = m_Decisions[i].OwnedBy(this);
        }
    }

    public void Add(BoolDecisionType decision)
    {
        decision.SetParent(this);
        m_Decisions.Add(decision);
    }

    public void Remove<T>() where T : BoolDecisionType
    {
        m_Decisions.RemoveAll(d => d is T);
    }

    /// <summary>
    /// Null when the set holds no decision of that type.
    /// </summary>
    public T Get<T>() where T : BoolDecisionType
    {
        for (int i = m_Decisions.Count - 1; i >= 0; i--)
        {
            if (m_Decisions[i] is T)
            {
                return (T)m_Decisions[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The animation of the first switched-on action in the order the decisions were added, or
    /// null when the character is doing nothing special.
    /// </summary>
    public string GetActionAnimation()
    {
        foreach (var d in m_Decisions)
        {
            string a = d.GetAnimation();
            if (a != null)
            {
                return a;
            }
        }
        return null;
    }

    /// <summary>
    /// Same path as MusicBandLogic: the current placement model picks the animation again. A
    /// model that is being destructed is skipped.
    /// </summary>
    public void RefreshAnimation()
    {
        Run<BehaviourModelBase>(b =>
        {
            PlacementModelBase pm = b.GetCurModel();
            if (pm != null && !pm.IsDestructed())
            {
                pm.RefreshActionAnimation();
            }
        });
    }

    /// <summary>
    /// All flags go off without refreshing; mounts and holders switch them on again on load.
    /// </summary>
    public override void ResetState()
    {
        base.ResetState();
        foreach (var d in m_Decisions)
        {
            d.ResetState();
        }
    }
}
