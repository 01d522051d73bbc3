/*
 * An asset holding the table of particle effects. GetEffect returns the first entry whose type
 * matches. It prefers the direct prefab reference; otherwise it loads "Particles/" plus the
 * entry's name from Resources. An unknown type returns null.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Particle Manager Data", menuName = "Core/Particle Manager Data", order = 1)]
public class DataParticleManager : ScriptableObject
{
    [TabGroup("Effects")]
    public List<EffectData> m_Particles = new List<EffectData>();

    public GameObject GetEffect(ParticleType type)
    {
        EffectData t = m_Particles.FirstOrDefault(x => x.m_EffectType == type);
        if (t != null)
        {
            if (t.m_Prefab != null)
            {
                return t.m_Prefab;
            }
            // Resources.Load returns null when no asset exists at this path, so the caller can
            // still get null here.
            return Resources.Load<GameObject>("Particles/" + t.m_PrefabString);
        }

        return null;
    }
}
