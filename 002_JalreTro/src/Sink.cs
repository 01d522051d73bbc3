/*
 * Turns a water stream on or off. It swaps the LiquidContainer parameters between the on and off
 * data, pauses or resumes any audio loop, and plays or stops the flow effect.
 */
using UnityEngine;

public class Sink : WaterStream
{
    [SerializeField] protected DataLiquidContainer m_TurnedOnData;
    [SerializeField] protected DataLiquidContainer m_TurnedOffData;

    protected override void SetPouring(bool value, bool silent)
    {
        m_LiquidStream.GetComponent<LiquidContainer>().SetParameters(value ? m_TurnedOnData : m_TurnedOffData);
        // The null-conditional lets a sink without an audio loop switch silently.
        m_AudioLoop?.Pause(!value);

        if (value)
        {
            m_Flow.Play();
            StartFillIfNeeded();
        }
        else
        {
            m_Flow.Stop();
            // Stops every coroutine on this component, not only those tied to pouring.
            StopAllCoroutines();
        }
    }
}
