/*
 * A vertical bobbing helper for idle models. OnConstruct stores the rest game position and a
 * random phase and turns processing on. OnUpdate offsets y by a sine wave that fades in.
 * OnInstantFinalization returns the object to rest, and OnDestruct turns processing off.
 */
using UnityEngine;

/// <summary>
/// Helper class for water idle models.
/// </summary>
public class WaterPlacementClass
{
    protected float m_Speed = 3.0f;
    protected float m_Amplitude = 0.05f;
    protected float m_Time;
    protected Vector3 m_Position;
    protected float m_EffectIntensity;

    /// <summary>
    /// Sets speed of water movement.
    /// </summary>
    /// <param name="s">Speed.</param>
    public void SetSpeed(float s)
    {
        m_Speed = s;
    }

    /// <summary>
    /// Sets amplitude of water movement.
    /// </summary>
    /// <param name="a">Amplitude.</param>
    public void SetAmplitude(float a)
    {
        m_Amplitude = a;
    }

    public void OnConstruct(PlacementModelBase model)
    {
        DynamicPosition t = model.GetParent().GetComponent<DynamicPosition>();
        m_Position = t.GetGamePosition();
        // A random start time between 0 and 3 keeps neighbouring objects out of phase.
        m_Time = UnityEngine.Random.Range(0.0f, 3.0f);
        model.SetProcessing(true);
    }

    public void OnUpdate(PlacementModelBase model)
    {
        // Rises by 3 per second up to 1, so the bob fades in over about a third of a second
        // instead of starting at full height.
        m_EffectIntensity = Mathf.Clamp(m_EffectIntensity + 3.0f * Time.deltaTime, 0.0f, 1.0f);
        m_Time += Time.deltaTime;

        // For example, with m_Time·m_Speed = π/2, full intensity and amplitude 0.05, the object
        // sits 0.05 above its rest position.
        Vector3 newPos = m_Position + new Vector3(0, m_EffectIntensity * Mathf.Sin(m_Time * m_Speed) * m_Amplitude, 0);
        model.GetParent().GetComponent<DynamicPosition>().SetGamePosition(newPos);
    }

    public void OnInstantFinalization(PlacementModelBase model)
    {
        model.GetParent().GetComponent<DynamicPosition>().SetGamePosition(m_Position);
    }

    public void OnDestruct(PlacementModelBase model)
    {
        model.SetProcessing(false);
    }
}
