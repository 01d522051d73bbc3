/*
 * Gives every DynamicObject and StaticObject below the serialized destination transform, searching
 * afresh on each call.
 */
using UnityEngine;

public class ProjectShareManagerBase : AdvancedMonoBehaviour
{
    [SerializeField]
    protected Transform m_DestinationTransform;

    public DynamicObject[] GetDynamicObjects()
    {
        return m_DestinationTransform.GetComponentsInChildren<DynamicObject>();
    }

    public StaticObject[] GetStaticObjects()
    {
        return m_DestinationTransform.GetComponentsInChildren<StaticObject>();
    }
}
