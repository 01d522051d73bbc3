/*
 * Owns the map scene. Awake additively loads the Map scene and hides the reload panel. Enable
 * starts the ocean ambience and moves the map in from the intro or from an island. The level, home
 * and delayed-disable calls hand control back. On destruction it removes the map start component,
 * unloads the scene and destroys every material clone it made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MapLoader : AdvancedMonoBehaviour
{
    public static MapLoader Instance;

    public ReloadPanel reloadPanel;

    protected Dictionary<Material, Material> m_Materials = new Dictionary<Material, Material>();

    [SerializeField]
    protected AudioClip m_OceanAudio;
    protected AudioElement m_Ocean;

    protected void Awake()
    {
        this.InstanceStart(ref Instance);
        SceneManager.LoadScene("Map", LoadSceneMode.Additive);
        reloadPanel.gameObject.SetActive(false);
    }

    protected void OnDestroy()
    {
        if(MapStartComponent.Instance != null)
        {
            MapStartComponent.Instance.AutoDestroy();
        }
        SceneManager.UnloadSceneAsync("Map");
        this.InstanceStop(ref Instance);

        foreach (Material m in m_Materials.Values)
        {
            DestroyImmediate(m);
        }
        m_Materials.Clear();
    }

    public void Enable(string world, bool ship)
    {
        // This cancels a pending delayed disable, so re-enabling within 1.1 s is not undone.
        StopAllCoroutines();

        m_Ocean = SoundManager.Instance.CreateAudioLoop(m_OceanAudio, transform, false, new Volume(0.3f));
        m_Ocean.Pause(false);

        MapStartComponent.Instance.SetActive(true);

        // An empty world name means arriving from the intro. Otherwise the world's index picks the
        // island to come from.
        if (world == string.Empty)
        {
            MapStartComponent.Instance.MoveInFromIntro();
        }
        else
        {
            MapStartComponent.Instance.MoveInFromIsland(App.Instance.GetIndexOfWorld(world), ship);
        }
    }

    public void DisableDelayed()
    {
        StopAudio();
        // Audio stops at once, while the map stays visible for 1.1 s before it is deactivated.
        StartCoroutine(Disable_Method(1.1f));
    }

    protected IEnumerator Disable_Method(float time)
    {
        yield return new WaitForSeconds(time);

        MapStartComponent.Instance.SetActive(false);
    }

    public void OnHome()
    {
        StateManager.Instance.GetState().OnBackButton();
    }

    public void StopAudio()
    {
        if (m_Ocean != null)
        {
            m_Ocean.Stop();
        }
    }

    public void OnLevel(int index, int floor, float side, bool ship)
    {
        StopAudio();
        // The call is forwarded only while the current state is a MapStateBase, but the ocean
        // sound is stopped either way.
        if (StateManager.Instance.GetState() is MapStateBase)
        {
            (StateManager.Instance.GetState() as MapStateBase).OnLevel(index, floor, side, ship);
        }
    }

    public void OnReload()
    {
        reloadPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns one shared clone per source material, created on first request. The loader owns
    /// these clones and destroys them all in OnDestroy, so callers must not destroy them.
    /// </summary>
    public Material GetMaterial(Material m)
    {
        if (!m_Materials.ContainsKey(m))
        {
            m_Materials[m] = Instantiate(m);
        }
        return m_Materials[m];
    }
}
