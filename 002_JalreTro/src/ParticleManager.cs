/*
 * Spawns particle effects by type from the prefabs listed in m_Parameters. Awake registers the
 * singleton through InstanceStart and OnDestroy clears it, so the static CreateEffect calls only
 * work while a manager exists. Each spawn instantiates the prefab at pos with no rotation. The
 * parented overloads then reparent the effect, treat pos as a local position and reset local
 * rotation; the scale overload also sets local scale.
 */
using UnityEngine;

public class ParticleManager : AdvancedMonoBehaviour
{
    public static ParticleManager Instance;
    [SerializeField] protected DataParticleManager m_Parameters;

    public static GameObject CreateEffect(ParticleType type, Vector3 pos, float destroy = 2f)
    {
        return Instance.CreateParticle(type, pos, destroy);
    }

    public static GameObject CreateEffect(ParticleType type, Vector3 pos, Transform parent, float destroy = 2f)
    {
        return Instance.CreateParticle(type, pos, parent, destroy);
    }

    public static GameObject CreateEffect(ParticleType type, Vector3 pos, Vector3 scale, Transform parent, float destroy = 2f)
    {
        return Instance.CreateParticle(type, pos, scale, parent, destroy);
    }

    protected void Awake()
    {
        InstanceStart(ref Instance);
    }

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    /// <summary>
    /// Setting the rate over time to zero leaves only the one-time burst of count particles from
    /// Emit.
    /// </summary>
    GameObject EffectEmission(ParticleType type, Vector3 pos, int count, float destroy = 2f)
    {
        ParticleSystem b = CreateParticle(type, pos, destroy).GetComponent<ParticleSystem>();
        var emS = b.emission;
        emS.rateOverTime = 0;
        b.Emit(count);
        return b.gameObject;
    }

    GameObject CreateParticle(ParticleType type, Vector3 pos, float destroy = 2f)
    {
        // If GetEffect returns null for an unlisted type, Instantiate throws instead of returning
        // an object.
        GameObject part = Instantiate(m_Parameters.GetEffect(type), pos, Quaternion.identity) as GameObject;
        // A destroy value of zero or less leaves the effect alive. Otherwise ParticlesLifetime
        // receives destroy and destroy + 4; for example, 2 gives 2 and 6.
        if (destroy > 0f) part.AddComponent<ParticlesLifetime>().Set(destroy, destroy + 4f);

        return part;
    }
    GameObject CreateParticle(ParticleType type, Vector3 pos, Transform parent, float destroy = 2f)
    {
        // This goes back through the static entry point. SetParent keeps the world position, so
        // the next line is needed to make pos relative to the parent. For example, with the parent
        // at (5,0,0) and pos (1,0,0), the effect ends at (6,0,0).
        var so = CreateEffect(type, pos, destroy);
        so.transform.SetParent(parent);
        so.transform.localPosition = pos;
        so.transform.localEulerAngles = Vector3.zero;
        return so;
    }
    GameObject CreateParticle(ParticleType type, Vector3 pos, Vector3 scale, Transform parent, float destroy = 2f)
    {
        var r = CreateParticle(type, pos, parent, destroy);
        r.transform.localScale = scale;

        return r;
    }

    public DataParticleManager GetParameters()
    {
        return m_Parameters;
    }

    GameObject CreateParticle(ParticleType type, Vector3 pos, Transform parent, float destroy = 2f, float delay = -1f)
    {
        GameObject so = CreateParticle(type, pos, parent, destroy);
        // Any delay that is not positive, including the default -1, gives a start delay of 0.
        so.GetComponent<ParticleSystem>().startDelay = (delay > 0f) ? delay : 0f;
        return so;
    }
}
