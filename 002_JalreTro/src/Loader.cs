/*
 * Shows or hides a loading cover: Open enables the GUI camera held by GlobalDestinationManager and
 * activates m_Root, and Close does the reverse. Both need GlobalDestinationManager.Instance to be
 * set.
 */
using UnityEngine;

public class Loader : AdvancedMonoBehaviour
{
    public static Loader Instance;
    [SerializeField] protected GameObject m_Root;
    private void Awake()
    {
        InstanceStart(ref Instance);
    }
    private void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
    public void Open()
    {
        GlobalDestinationManager.Instance.m_GuiCamera.enabled = true;
        m_Root.SetActive(true);
    }
    public void Close()
    {
        GlobalDestinationManager.Instance.m_GuiCamera.enabled = false;
        m_Root.SetActive(false);
    }
}
