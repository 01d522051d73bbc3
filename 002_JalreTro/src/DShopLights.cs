/*
 * Each touch steps through the lights so that at most one is lit. The index cycles from -1 (all
 * off) through each light and back to -1, and it is saved and relit after load.
 */
using UnityEngine;

public class DShopLights : InteractableObject
{
    [SerializeField] protected GameObject[] m_Lights;
    int m_LightIndex = -1;
    bool m_LightsOn = false;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        m_LightIndex++;
        // With three lights the index runs -1, 0, 1, 2, then 3 wraps back to -1.
        if (m_LightIndex >= m_Lights.Length) m_LightIndex = -1;

        ToggleLights();
        SoundManager.Instance.CreateAudio(PandoraSounds.LightMchine, 0.0f, false, transform, true, null);
    }

    private void ToggleLights()
    {
        for (int i = 0; i < m_Lights.Length; ++i) m_Lights[i].SetActive(m_LightIndex == i);
    }

    public override StateMicroSaveData GetState()
    {
        return new IntMicroSaveData()
        {
            ValueI = m_LightIndex,
        };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var casted = (IntMicroSaveData)data;
        // This only stores the index; PostLoad turns on the matching light.
        m_LightIndex = casted.ValueI;
    }

    public override void PostLoad()
    {
        ToggleLights();
    }
}
