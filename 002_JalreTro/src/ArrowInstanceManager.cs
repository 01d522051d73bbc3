/*
 * Each arrow holds an element that chooses which child visual is active, and the element is saved
 * and put back on load. The creator spawns arrows with an element picked at random from its
 * allowed list.
 */
using UnityEngine;

public class ArrowMicroSaveData : StateMicroSaveData
{
    public ArrowElementType m_Element;
}

public class ArrowElement : InteractableObject
{
    [SerializeField]
    protected GameObject[] m_ArrowVisuals;

    [SerializeField]
    protected ArrowElementType m_CurrentElement;

    public void ChangeArrowVisual(ArrowElementType type, bool useFX = true)
    {
        m_CurrentElement = type;
        for (int i = 0; i < m_ArrowVisuals.Length; ++i)
        {
            // The visual index equals the enum's integer value, so the array must be ordered like
            // ArrowElementType.
            m_ArrowVisuals[i].SetActive(i == (int)m_CurrentElement);
        }
        if (useFX)
        {
            ParticleManager.CreateEffect(ParticleType.MNT_ArrowChange, new Vector3(0, 0, 0.01f), transform, 2.0f);
            SoundManager.Instance.CreateAudio(CastleSounds.MagicDust, 0, false, transform);
        }
    }

    public override StateMicroSaveData GetState()
    {
        return new ArrowMicroSaveData()
        {
            m_Element = m_CurrentElement
        };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        ArrowMicroSaveData localData = (ArrowMicroSaveData)data;
        // Restoring shows the element without the change effect or sound.
        m_CurrentElement = localData.m_Element;
        ChangeArrowVisual(m_CurrentElement, false);
    }
    
    public override void PostLoad()
    {
        base.PostLoad();
        // Running this after load makes the visuals match the element even when no state was
        // applied.
        ChangeArrowVisual(m_CurrentElement, false);
    }
}

public class ArrowInstanceCreator : ObjectInstanceCreator
{
    [SerializeField]
    protected ArrowElementType[] m_AvailableArrows;

    public override GameObject CreateObject()
    {
        GameObject obj = base.CreateObject();
        // Range with int bounds excludes the maximum, so any entry of the array can be picked and
        // none past its end.
        obj.GetComponent<ArrowElement>().ChangeArrowVisual(m_AvailableArrows[UnityEngine.Random.Range(0, m_AvailableArrows.Length)], false);
        return obj;
    }
}
