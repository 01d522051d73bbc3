using System.Collections.Generic;
#if UNITY_EDITOR
using Sirenix.OdinInspector;
#endif
using UnityEngine;

[CreateAssetMenu(fileName = "Physics Debug Data", menuName = "Core/Physics Debug Data", order = 1)]
public class DataPhysicsDebugingFlags : ScriptableObject
{
    [SerializeField]
    public List<PhysicsBroadphaseDebugFlags> m_DebugingFlags;

    public void OnValidate()
    {
        PhysicsBroadphase f = FindObjectOfType<PhysicsBroadphase>();
        if (f != null)
        {
            f.OnAfterDeserialize();
        }

        PhysicsBroadphase.m_DebugingFlags = m_DebugingFlags;
    }
}
