/*
 * Shows a cross-promotion ad whose clip, textures, store link and app name come from a
 * CrossPromoteBundleData component in an asset bundle under StreamingAssets. LoadAd loads the
 * bundle once, and IsAllLoaded checks that every asset is present. InitVideo then hides the game
 * GUI, fills the UI and plays the clip with music paused. When the clip ends, the video panel
 * gives way to the image panel. The close and store buttons restore the GUI and music, hide both
 * panels and run the action given to SetFinishAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

#pragma warning disable CS0649
public class CrossPormoteBundleVideo : AdvancedMonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake and cleared in OnDestroy through the base class helpers.
    /// </summary>
    public static CrossPormoteBundleVideo m_Instance;

    private CrossPromoteBundleData m_Data = null;
    
    [SerializeField]
    protected VideoPlayer m_Player;
    
    [SerializeField]
    protected Image m_Background;   
    
    [SerializeField] 
    protected Image m_Icon;
    
    [SerializeField]
    protected Text m_AppName;
    
    [SerializeField]
    protected Button m_CloseButton;
    
    [SerializeField]
    protected Button m_DownloadButton;
    
    [SerializeField]
    protected GameObject m_ImagePanel;
    
    [SerializeField]
    protected GameObject m_VideoPanel;
    
    /// <summary>
    /// Set once the bundle file opens. IsAllLoaded checks it along with m_Data.
    /// </summary>
    private bool m_AssetBundleLoaded = false;

    private Action m_FinishAction = null;

    #region MonoBehaviour

    public void Awake()
    {
        InstanceStart(ref m_Instance);
    }

    private void OnDestroy()
    {
        InstanceStop(ref m_Instance);
    }

    public override void Start()
    {
        base.Start();
        
        m_CloseButton.onClick.AddListener(ButtonCloseAd);
        m_DownloadButton.onClick.AddListener(ButtonOpenStore);
    }

    #endregion

    public void SetFinishAction(Action action)
    {
        m_FinishAction = action;
    }

    /// <summary>
    /// Returns true when the data is already cached or the bundle opened. Returns false when
    /// AssetBundle.LoadFromFile gives null.
    /// </summary>
    public bool LoadAd()
    {
        return LoadAsset("pww_crosspromo", "CrossPromoData");
    }

    public bool IsAllLoaded()
    {
        if(!m_AssetBundleLoaded)
        {
            return false;
        }
        
        if(m_Data == null)
        {
            return false;
        }

        if(m_Data.m_Background == null)
        {
            return false;
        }

        if(m_Data.m_Icon == null)
        {
            return false;
        }

        if(m_Data.m_Ad == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Requires IsAllLoaded to be true, because m_Data and its textures are used without checks.
    /// The "CPBUNDLE" key matches the one in ButtonCloseAd, which shows the GUI again.
    /// </summary>
    public void InitVideo()
    {
        StateManager.Instance.GetState().SetGuiElementsVisible(false, "CPBUNDLE");

        m_Background.sprite = Sprite.Create(m_Data.m_Background, new Rect(0, 0, m_Data.m_Background.width, m_Data.m_Background.height), Vector2.zero);
        m_Icon.sprite = Sprite.Create(m_Data.m_Icon, new Rect(0, 0, m_Data.m_Icon.width, m_Data.m_Icon.height), Vector2.zero);
        m_AppName.text = m_Data.m_AppName;
        
        m_Player.clip = m_Data.m_Ad;
        // Removing the handler before adding it keeps a single subscription when InitVideo runs
        // again, so OnVideoComplete fires once per clip end.
        m_Player.loopPointReached -= OnVideoComplete;
        m_Player.loopPointReached += OnVideoComplete;
        
        m_VideoPanel.SetActive(true);
        m_Player.Play();
        
        // Music is paused only when it is enabled. It comes back in OnVideoComplete or
        // ButtonCloseAd.
        if(SoundManager.Instance.IsMusicEnabled())
        {
            SoundManager.Instance.EnableMusicTemporary(false);
        }
    }

    public void ButtonCloseAd()
    {
        StateManager.Instance.GetState().SetGuiElementsVisible(true, "CPBUNDLE");

        // Music resumes here only while the video panel is still up. After the clip ends,
        // OnVideoComplete has already resumed it.
        if(m_VideoPanel.activeSelf && SoundManager.Instance.IsMusicEnabled())
        {
            SoundManager.Instance.EnableMusicTemporary(true);
        }

        m_VideoPanel.SetActive(false);
        m_ImagePanel.SetActive(false);
        
        // The action stays set after it runs, so every later close runs it again until it is
        // replaced.
        if(m_FinishAction != null)
        {
            m_FinishAction();
        }
    }

    public void ButtonOpenStore()
    {
        Application.OpenURL(m_Data.m_Link);
        // Closing after opening the link means the finish action also runs on the store path.
        ButtonCloseAd();
    }

    private void OnVideoComplete(VideoPlayer source)
    {
        m_VideoPanel.SetActive(false);
        m_ImagePanel.SetActive(true);
        
        if(SoundManager.Instance.IsMusicEnabled())
        {
            SoundManager.Instance.EnableMusicTemporary(true);
        }
    }

    /// <summary>
    /// Once m_Data is set, later calls return true without reading the file again.
    /// </summary>
    private bool LoadAsset(string bundleName, string assetName)
    {
        if(m_Data != null)
        {
            return true;
        }
        
        AssetBundle bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + bundleName);
       
        if(bundle == null)
        {
            return false;
        }

        m_AssetBundleLoaded = true;
                    
        m_Data = bundle.LoadAsset<GameObject>(assetName).GetComponent<CrossPromoteBundleData>();
        return true;
    }
}
