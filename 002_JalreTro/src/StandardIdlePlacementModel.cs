/*
 * An idle model that records the object's local position and registers it for ordering and
 * auto-destruction on construct. It also registers the object with the snake dragon or lair
 * registrators when its hub carries the matching marker. Destruct undoes each registration.
 * RefreshByLocalPosition and MoveToLocalPosition return the object to the saved local position.
 */
using System;
using UnityEngine;

/// <summary>
/// Standard idle placement model.
/// </summary>
public class StandardIdlePlacementModel : StandardDynamicPlacementModel
{
    protected Vector3 m_LocalPosition;

    #region implemented abstract members of PlacementModelBase
    public override void Construct()
    {
        base.Construct();
        RegisterToOrdering();
        Run<AutoDestroyComponent>((d) => { d.RegisterToManager(); });

        // Any exception, such as a missing DynamicPosition or hub, is swallowed, so that
        // registration is skipped and construction goes on.
        try
        {
            if (GetTransform().GetComponent<DynamicPosition>().GetHub().GetComponent<SnakeDragonMarker>() != null)
            {
                RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>().Register(GetTransform());
            }
        }
        catch (Exception)
        {
        }

        try
        {
            if (GetTransform().GetComponent<DynamicPosition>().GetHub().GetComponent<SnakeDragonLairGroundMarker>() != null)
            {
                RegisterManager.Instance.GetComponent<SnakeDragonLairRegistrator>().Register(GetTransform());
            }
        }
        catch (Exception)
        {
        }
    }

    public void RefreshByLocalPosition()
    {
        // The position is restored locally first, and then the resulting world position is pushed
        // to DynamicPosition as the game position.
        GetTransform().localPosition = m_LocalPosition;
        Vector3 pos = GetTransform().position;
        m_Parent.GetComponent<DynamicPosition>().SetGamePosition(pos);
    }

    public override void Destruct()
    {
        base.Destruct();

        try
        {
            if (GetTransform().GetComponent<DynamicPosition>().GetHub().GetComponent<SnakeDragonMarker>() != null)
            {
                RegisterManager.Instance.GetComponent<SnakeDragonRegistrator>().Unregister(GetTransform());
            }
        }
        catch (Exception)
        {
        }

        try
        {
            if (GetTransform().GetComponent<DynamicPosition>().GetHub().GetComponent<SnakeDragonLairGroundMarker>() != null)
            {
                RegisterManager.Instance.GetComponent<SnakeDragonLairRegistrator>().Unregister(GetTransform());
            }
        }
        catch (Exception)
        {
        }

        // Ordering and auto-destroy are released only after the marker registrations, the reverse
        // of Construct.
        m_Parent.GetComponent<DynamicPosition>().UnregisterFromOrdering();
        Run<AutoDestroyComponent>((d) => { d.UnregisterFromManager(); });
    }

    public void MoveToLocalPosition()
    {
        // The object leaves ordering here and is not registered again; only RegisterToOrdering
        // adds it back.
        m_Parent.GetComponent<DynamicPosition>().UnregisterFromOrdering();
        GetTransform().localPosition = m_LocalPosition;
    }

    /// <summary>
    /// Virtual so that subclasses can change the ordering flag; the leviathating model passes true.
    /// </summary>
    public virtual void RegisterToOrdering()
    {
        m_LocalPosition = GetTransform().localPosition;
        m_Parent.GetComponent<DynamicPosition>().RegisterToOrdering(false);
    }
    #endregion
}
