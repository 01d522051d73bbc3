/*
 * Picks and starts the monster's next action. StartNewAction gets the candidate variants from
 * GetPossibleActions, picks one uniformly at random, and maps its Name to a placement model on
 * m_Behaviour, passing the variant's targets as parameters where the action needs them. PostLoad
 * starts the first action. After that, FixedUpdate polls and starts a new action only once the
 * behaviour has returned to IdleGround. m_LastVariant is shared with GetPossibleActions so that
 * the next choice can avoid the object that was just handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnakeDragonLogic : SnakeDragonLogicActions
{
    [SerializeField]
    protected SnakeDragonDynamicBehaviour m_Behaviour;

    //-----------------------------------------------
    public void StartNewAction()
    {       
        // get something to do
        List<SnakeDragonLogicVariant> vars = GetPossibleActions();

        // Cleared only after GetPossibleActions has already used the previous value to filter
        // candidates; it is set again below only if the new choice has a target object.
        m_LastVariant = null;

        // With no candidates the monster falls back to idling. The idle model is created only when
        // it is not already current, so polling does not restart it every time.
        if (vars.Count == 0)
        {
            if (m_Behaviour.GetCurModelType() != "IdleGround")
                m_Behaviour.CreatePlacementModel("IdleGround", string.Empty, null);
            return;
        }

        // choose one randomly
        SnakeDragonLogicVariant v = vars[UnityEngine.Random.Range(0, 1000000) % vars.Count];

        // and start it
        if (v.Name == "EarthQuake")
        {
            m_Behaviour.CreatePlacementModel("EarthQuake", string.Empty, null);
        }
        else
        if (v.Name == "Screem")
        {
            m_Behaviour.CreatePlacementModel("Screem", string.Empty, null);
        }
        else
        if (v.Name == "Prison")
        {
            // Prison, SmallTree, Unmount, Stuck and EatFood pass only the target object.
            m_Behaviour.CreatePlacementModel("Prison", string.Empty, new SnakeDragonTakeAndPlacePlacementModelParams(v.Object));
        }
        else
        if (v.Name == "Fire")
        {
            m_Behaviour.CreatePlacementModel("Fire", string.Empty, null);
        }
        else
        if (v.Name == "SmallTree")
        {
            m_Behaviour.CreatePlacementModel("SmallTree", string.Empty, new SnakeDragonTakeAndPlacePlacementModelParams(v.Object));
        }
        else
        if (v.Name == "Unmount")
        {
            m_Behaviour.CreatePlacementModel("Unmount", string.Empty, new SnakeDragonTakeAndPlacePlacementModelParams(v.Object));
        }
        else
        if (v.Name == "Mount")
        {
            // Mount passes three values: the lair object, the character trigger as destination,
            // and the Mount as source.
            m_Behaviour.CreatePlacementModel("Mount", string.Empty, new SnakeDragonTakeAndGivePlacementModelParams(v.Object, v.DestinationInteractableObject, v.SourceInteractableObject));
        }
        else
        if (v.Name == "Stuck")
        {
            m_Behaviour.CreatePlacementModel("Stuck", string.Empty, new SnakeDragonTakeAndPlacePlacementModelParams(v.Object));
        }
        else
        if (v.Name == "FruitGive")
        {
            // FruitGive variants carry only a destination hand trigger, so the object and source
            // passed here are null.
            m_Behaviour.CreatePlacementModel("FruitGive", string.Empty, new SnakeDragonTakeAndGivePlacementModelParams(v.Object, v.DestinationInteractableObject, v.SourceInteractableObject));
        }
        else
        if (v.Name == "EatFood")
        {
            m_Behaviour.CreatePlacementModel("EatFood", string.Empty, new SnakeDragonTakeAndPlacePlacementModelParams(v.Object));
        }

        // Object-less actions (EarthQuake, Screem, Fire, FruitGive) leave m_LastVariant null. A
        // stored variant with a null Object would make the filter in GetPossibleActions drop every
        // object-less candidate.
        if (v.Object != null)
        {
            m_LastVariant = v;
        }
    }

    //-----------------------------------------------
    public override void PostLoad()
    {
        StartNewAction();
    }

    //-----------------------------------------------
    protected void FixedUpdate()
    {
        // Polls only on every 25th fixed frame, and starts something new only when the previous
        // action has ended in IdleGround.
        if (AdvancedTime.Instance.GetFixedFrame() % 25 == 0)
            if (m_Behaviour.GetCurModelType() == "IdleGround")
            {
                StartNewAction();
            }
    }
}

/// <summary>
/// One candidate action. Name selects the placement model in StartNewAction, and the other fields
/// are its targets; fields an action does not use stay null.
/// </summary>
public class SnakeDragonLogicVariant
{
    public string Name;

    public DynamicObject Object;
    public InteractableObject DestinationInteractableObject;
    public InteractableObject SourceInteractableObject;
}
