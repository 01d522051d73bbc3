/*
 * Holds scene-wide references (GUI camera, object pool, services and GUI roots) and turns UI input
 * on and off by adding or removing the EventSystem, StandaloneInputModule and the GUI's
 * GraphicRaycaster at run time. Awake always starts with input off, so buttons do not respond
 * until something calls SetEventSystem(true).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GlobalDestinationManager:AdvancedMonoBehaviour
{
    public static GlobalDestinationManager Instance;
    public EventSystem m_EventSystem;
    [SerializeField] public Camera m_GuiCamera;
    [SerializeField] public GameObject m_ObjectPool;
    [SerializeField] public Transform m_Services;
    [SerializeField] public Transform m_Gui;
    protected GameObject m_EventSystemParent;
    protected StandaloneInputModule m_StandAlonwInput;
    protected void Awake()
    {
        InstanceStart(ref Instance);
        // The parent object is cached before the components are removed, because it is the only
        // handle kept for adding them back later.
        m_EventSystemParent = m_EventSystem.gameObject;
        SetEventSystem(false);
    }
    void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
    /// <summary>
    /// Enabling does nothing when the parent already has an EventSystem, so repeated calls add no
    /// duplicates. Disabling removes all three components together and leaves m_EventSystem null
    /// while input is off.
    /// </summary>
    public void SetEventSystem(bool e)
    {
        if (e)
        {
            if (m_EventSystemParent.GetComponent<EventSystem>()==null)
            {
                m_EventSystem = m_EventSystemParent.AddComponent<EventSystem>();
                m_EventSystemParent.AddComponent<StandaloneInputModule>();
                m_EventSystem.pixelDragThreshold = 5;
                m_Gui.gameObject.AddComponent<GraphicRaycaster>();
            }
        }
        else
        {
            EventSystem ev = m_EventSystemParent.GetComponent<EventSystem>();
            if (ev != null)
            {
                DestroyImmediate(m_EventSystemParent.GetComponent<StandaloneInputModule>());
                DestroyImmediate(ev);
                DestroyImmediate(m_Gui.GetComponent<GraphicRaycaster>());
            }
            m_EventSystem = null;
        }
    }
}
