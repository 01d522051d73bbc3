/*
 * Keeps one persistent overlay that plays an intro video at launch while the next scene loads in
 * the background. That scene is activated only after the video, and an optional still image, have
 * finished. Awake builds the entry icons from a JSON config in streaming assets and hooks
 * active-scene changes. Start starts the video, the preload coroutine and the purchase button.
 * Video end runs LoadOpEndImage, which sets _videoPlayEnd; the LoadSceneAsync loop polls that
 * flag. Scene changes decide icon visibility through mainSceneNames. ShowSDKUI stores a
 * PlayerPrefs flag that OnApplicationPause reads to bring the icons back.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

namespace ValraDex
{
    public class AlvitroGlobal : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static ShowSDKUI and ShowPurchaseAll read it, so they must not run
        /// before an instance has woken.
        /// </summary>
        public static AlvitroGlobal _alvitroGlobal;

        /// <summary>
        /// When false, scene changes never show the icons, and a fade call to ShowSDKUI stores 0
        /// instead of 1.
        /// </summary>
        public static bool showUI = true;

        public GameObject valraDexUIRoot;
        public VideoPlayer _mIntroPlayer;
        /// <summary>
        /// Set only by LoadOpEndImage. LoadSceneAsync keeps the preloaded scene inactive until this
        /// is true.
        /// </summary>
        public bool _videoPlayEnd = false;
        /// <summary>
        /// Screen width over height, e.g. 2400x1080 gives 2.22, which InitIntroPlayer compares with
        /// 1.7777778.
        /// </summary>
        private float radios = 1f;
        
        /// <summary>
        /// Names of scenes that show the entry icons; an empty array means they are shown on every
        /// scene change while showUI is true.
        /// </summary>
        public string[] mainSceneNames;
        public GameObject PurchaseAll;
        /// <summary>
        /// Becomes false for user types above 2 or premium accounts; from then on ShowPurchaseAll
        /// keeps the button hidden whatever it is asked.
        /// </summary>
        private bool alvitroPurchaseAllFlag = true;

        /// <summary>
        /// Read in Awake: when set, every Unity log message is appended to outLog.txt in
        /// persistentDataPath.
        /// </summary>
        public bool saveLog;
        private string logPath;
        public RawImage _mVideoRawImage;
        public Camera camera;
        
        /// <summary>
        /// Made by InitIntroPlayer. Shown for endOpSecondsTime after the video when endOpSprite is
        /// set; hidden again in the same step that activates the preloaded scene.
        /// </summary>
        [HideInInspector]public Image endOpImage;
        public Sprite endOpSprite;
        [SerializeField]public float endOpSecondsTime;
        private bool verticalFlag = false;

        /// <summary>
        /// Icons in config order; JumpAction always animates entry 0.
        /// </summary>
        private List<GameObject> enterIconList;

        /// <summary>
        /// Kept so the polling loop can switch allowSceneActivation on once both conditions hold.
        /// </summary>
        private AsyncOperation async;
        /// <summary>
        /// Set by Jump before the one-second delay and cleared after the fourth half-move, so calls
        /// in between are dropped.
        /// </summary>
        private bool inJumping = false;
        
        public void Awake()
        {
            // Icons are built first so enterIconList exists before any scene-change event or
            // ShowSDKUI call uses it, and before OnDestroy clears it on a copy destroyed below.
            SetupEnterUI();
            
            // Tag-based singleton: if another "alvitro" object already exists, this copy destroys
            // itself. The check needs this GameObject to carry the tag too.
            GameObject[] objs = GameObject.FindGameObjectsWithTag("alvitro");  
            if (objs.Length > 1)  
            {  
                Destroy(gameObject);  
                return;  
            }  
            _alvitroGlobal = this; 
            
            // Fires on every later active-scene change, including the one made when the preloaded
            // scene is activated.
            SceneManager.activeSceneChanged += ChangedActiveScene;
            DontDestroyOnLoad(gameObject);
            
            if (saveLog)
            {
                InitLog();
            }
        }

        private void Start()
        {
            // Setup must come before Play, because it assigns the url, render texture and audio
            // target.
            InitIntroPlayer();
            _mIntroPlayer.Play();
            // Preloading runs alongside the video, so scene loading overlaps playback.
            PreLoadScene();

            // Applies the current user type once, then follows later changes through the callback.
            SetAlvitroPurchaseAllUI(AlvitroHelper.UserType);
            
            AlvitroHelper.UserTypeCallBack += SetAlvitroPurchaseAllUI;
            
            PurchaseAll.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Only types 1 and 2 log a purchase event, as "0" for type 1 and "1" for type 2;
                // every click then calls Auth.
                if (AlvitroHelper.UserType == 1 || AlvitroHelper.UserType == 2)
                {
                    AlvitroPurchaseLog.Log(AlvitroHelper.UserType == 1 ? "0" : "1");
                }
                AlvitroHelper.Auth();
            });
        }
        

        public static void ShowPurchaseAll(bool showFlag)
        {
            // showFlag is obeyed only while the button is allowed; otherwise the button is always
            // deactivated.
            if (_alvitroGlobal.alvitroPurchaseAllFlag)
            {
                _alvitroGlobal.PurchaseAll.SetActive(showFlag);
            }
            else
            {
                _alvitroGlobal.PurchaseAll.SetActive(false);
            }
        }

        private void SetAlvitroPurchaseAllUI(int _userType)
        {
            // Three cases. Type > 2 or premium hides the button for good. Type 2 gets the "buy"
            // sprite. Any other type, 0 or 1 included, gets "free". Neither sprite case activates
            // the button; that is left to ShowPurchaseAll.
            if (_userType > 2 || AlvitroHelper.IsPremiumAccount)
            {
                alvitroPurchaseAllFlag = false;
                ShowPurchaseAll(false);
            }
            else if (_userType == 2)
            {
                alvitroPurchaseAllFlag = true;
                PurchaseAll.GetComponent<Image>().sprite = Resources.Load<Sprite>("AlvitroPurchaseAll/buy");
            }
            else
            {
                alvitroPurchaseAllFlag = true;
                PurchaseAll.GetComponent<Image>().sprite = Resources.Load<Sprite>("AlvitroPurchaseAll/free");
            }
        }

        private void releaseAlvitroPurchaseAllUI()
        {
            // Clears every UserTypeCallBack subscriber, not just this object's handler.
            AlvitroHelper.UserTypeCallBack = null;
        }
        
        private void OnDestroy()
        {
            
            // Also runs for a copy destroyed in Awake; enterIconList is not null there because
            // SetupEnterUI ran first.
            PurchaseAll.GetComponent<Button>().onClick.RemoveAllListeners();
            
            AlvitroHelper.UserTypeCallBack -= SetAlvitroPurchaseAllUI;
            
            // Only the list slots are nulled; the icon GameObjects themselves are not destroyed
            // here.
            for (var i = 0; i < enterIconList.Count(); i++)
            {
                enterIconList[i] = null;
            }

            Resources.UnloadUnusedAssets();
        }
        
        
        private void OnApplicationQuit()
        {
            StopAllCoroutines();
        }
        
        
        private void SetupEnterUI()
        {

            enterIconList = new List<GameObject>();

            // Config comes from Alvitro/alvitroEnterIconConfig.json in streaming assets. Each item
            // gives the icon file, asset name, anchor code, offset, size and method name.
            EnterIconConfig enterConfig = AlvitroLoader.LoadEnterIconConfigWWW(AlvitroLoader.GetStreamingAssetFilePath("Alvitro", "alvitroEnterIconConfig", "json", true));

            int size = enterConfig.itemsList.Length;
            
            for (int i = 0; i < size; i++)
            {
                // The item's filePath.android entry is used on every platform to locate the icon
                // asset.
                GameObject sdkEnterIcon = AlvitroLoader.LoadShowInstant(AlvitroLoader.GetStreamingAssetFilePath(enterConfig.itemsList[i].filePath.android, enterConfig.itemsList[i].fileName, enterConfig.itemsList[i].fileFormat, false), enterConfig.itemsList[i].assetName);
                enterIconList.Add(sdkEnterIcon);
                
                // Parented under valraDexUIRoot, which survives scene loads with this object, then
                // hidden until a scene change shows it.
                sdkEnterIcon.transform.SetParent(valraDexUIRoot.gameObject.transform);
                sdkEnterIcon.SetActive(false);
                sdkEnterIcon.transform.localScale = Vector3.one;
                RectTransform sdkEnterTransform = sdkEnterIcon.GetComponent<RectTransform>();
                sdkEnterTransform.rotation = Quaternion.Euler(0, 0, 0);
                
                // Anchoring must precede sizeDelta only by convention; the size does not depend on
                // the anchor chosen.
                sdkUILocationSetting(sdkEnterTransform, enterConfig.itemsList[i]);
                    
                sdkEnterTransform.sizeDelta = new Vector2(enterConfig.itemsList[i].itemsSize.width,
                    enterConfig.itemsList[i].itemsSize.height);
                
                // sdkEnterIcon and funcName are loop-body locals, so each click listener captures
                // its own icon and name, not the last one.
                string funcName = enterConfig.itemsList[i].method.android;
                // A click flags the icon's AlvitroCloseUI and hides every icon with fade. While
                // showUI is true this stores 1, which OnApplicationPause uses later.
                sdkEnterIcon.GetComponent<Button>().onClick.AddListener(() =>
                {
                    sdkEnterIcon.GetComponent<AlvitroCloseUI>().callAlvitroFunction = true;
                    ShowSDKUI(false, true);
                });
                
                // Every icon gets AlvitroCloseUI, which the click handler above flags, with the
                // item's Android method name.
                sdkEnterIcon.AddComponent<AlvitroCloseUI>();
                sdkEnterIcon.GetComponent<AlvitroCloseUI>().alvitroFunctionName =funcName;
            }
        }

        private void sdkUILocationSetting(RectTransform pRect, ItemsList pItem)
        {
            // The first letter picks the horizontal edge (L, M, R) and the second the vertical one
            // (B, M, T). Pivot and both anchors are set to that point. itemsLocation is an inset
            // from it, negated on right or top edges. Example: "RT" with (20, 30) gives (-20,
            // -30), 20 units left of and 30 below the top-right corner.
            switch (pItem.itemsRelativeLocation)
            {
                case "RB":
                    pRect.pivot = new Vector2(1, 0);
                    pRect.anchorMax = new Vector2(1, 0);
                    pRect.anchorMin = new Vector2(1, 0);
                    pRect.anchoredPosition = new Vector2(-pItem.itemsLocation.x, pItem.itemsLocation.y);
                    break;
                case "RM":
                    pRect.pivot = new Vector2(1, 0.5f);
                    pRect.anchorMax = new Vector2(1, 0.5f);
                    pRect.anchorMin = new Vector2(1, 0.5f);
                    pRect.anchoredPosition = new Vector2(-pItem.itemsLocation.x, pItem.itemsLocation.y);
                    break;
                case "RT":
                    pRect.pivot = new Vector2(1, 1);
                    pRect.anchorMax = new Vector2(1, 1);
                    pRect.anchorMin = new Vector2(1, 1);
                    pRect.anchoredPosition = new Vector2(-pItem.itemsLocation.x, -pItem.itemsLocation.y);
                    break;
                case "MB":
                    pRect.pivot = new Vector2(0.5f, 0);
                    pRect.anchorMax = new Vector2(0.5f, 0);
                    pRect.anchorMin = new Vector2(0.5f, 0);
                    pRect.anchoredPosition = new Vector2(pItem.itemsLocation.x, pItem.itemsLocation.y);
                    break;
                case "MM":
                    pRect.pivot = new Vector2(0.5f, 0.5f);
                    pRect.anchorMax = new Vector2(0.5f, 0.5f);
                    pRect.anchorMin = new Vector2(0.5f, 0.5f);
                    pRect.anchoredPosition = new Vector2(pItem.itemsLocation.x, pItem.itemsLocation.y);
                    break;
                case "MT":
                    pRect.pivot = new Vector2(0.5f, 1);
                    pRect.anchorMax = new Vector2(0.5f, 1);
                    pRect.anchorMin = new Vector2(0.5f, 1);
                    pRect.anchoredPosition = new Vector2(pItem.itemsLocation.x, -pItem.itemsLocation.y);
                    break;
                case "LB":
                    pRect.pivot = new Vector2(0, 0);
                    pRect.anchorMax = new Vector2(0, 0);
                    pRect.anchorMin = new Vector2(0, 0);
                    pRect.anchoredPosition = new Vector2(pItem.itemsLocation.x, pItem.itemsLocation.y);
                    break;
                // LM negates y, so a positive y moves the icon down from the middle of the left
                // edge.
                case "LM":
                    pRect.pivot = new Vector2(0, 0.5f);
                    pRect.anchorMax = new Vector2(0, 0.5f);
                    pRect.anchorMin = new Vector2(0, 0.5f);
                    pRect.anchoredPosition = new Vector2(pItem.itemsLocation.x, -pItem.itemsLocation.y);
                    break;
                case "LT":
                    pRect.pivot = new Vector2(0, 1);
                    pRect.anchorMax = new Vector2(0, 1);
                    pRect.anchorMin = new Vector2(0, 1);
                    pRect.anchoredPosition = new Vector2(pItem.itemsLocation.x, -pItem.itemsLocation.y);
                    break;
                // Unknown or missing codes fall back to the RB layout.
                default:
                    pRect.pivot = new Vector2(1, 0);
                    pRect.anchorMax = new Vector2(1, 0);
                    pRect.anchorMin = new Vector2(1, 0);
                    pRect.anchoredPosition = new Vector2(-pItem.itemsLocation.x, pItem.itemsLocation.y);
                    break;
            }
        }

        private void InitIntroPlayer()
        {
            Debug.Log(Screen.orientation);
            int width = Screen.width;
            int height = Screen.height;
            radios = (float)width / height;
            
            // The render texture matches the screen size with a 24-bit depth buffer and is shown
            // through the RawImage.
            _mIntroPlayer.targetTexture = new RenderTexture(width, height, 24);
            _mVideoRawImage.texture = _mIntroPlayer.targetTexture;
            _mVideoRawImage.gameObject.SetActive(true);

            // The end image is made beside the video image and stretched over the same canvas,
            // hidden until LoadOpEndImage shows it.
            endOpImage = new GameObject("EndOpImage", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            endOpImage.rectTransform.SetParent(_mVideoRawImage.rectTransform.parent, false);
            endOpImage.rectTransform.anchorMin = Vector2.zero;
            endOpImage.rectTransform.anchorMax = Vector2.one;
            endOpImage.rectTransform.sizeDelta = Vector2.zero;
            endOpImage.gameObject.SetActive(false);

            string videoPath;
            // Any orientation other than the two landscape values takes the portrait video,
            // including upside-down portrait.
            if (Screen.orientation == ScreenOrientation.LandscapeRight ||
                Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                videoPath = AlvitroLoader.GetStreamingAssetFilePath("Alvitro/OpVideo","AlvitroIntro_Landscape", "mp4", true);
                
                // Landscape screens wider than 1.7777778 fit horizontally, e.g. 2400x1080 (2.22);
                // narrower ones such as 2048x1536 (1.33) fit vertically.
                if (radios > 1.7777778f)
                {
                    _mIntroPlayer.aspectRatio = VideoAspectRatio.FitHorizontally;
                }
                else
                {
                    _mIntroPlayer.aspectRatio = VideoAspectRatio.FitVertically;
                    verticalFlag = true;
                }
            }
            else
            {
                videoPath = AlvitroLoader.GetStreamingAssetFilePath("Alvitro/OpVideo","AlvitroIntro_Portrait", "mp4", true);
                _mIntroPlayer.aspectRatio = VideoAspectRatio.FitHorizontally;
            }
            
            Debug.Log("videoPath: "+videoPath);

            _mIntroPlayer.url = videoPath;
            
            _mIntroPlayer.loopPointReached += IntroVideoPlayEnd;
            
            // The single audio track plays through this GameObject's AudioSource, so that
            // component must be present.
            _mIntroPlayer.controlledAudioTrackCount = 1;
            _mIntroPlayer.SetTargetAudioSource(0, GetComponent<AudioSource>());
            
            // One-shot handler: frame events are turned on only until the first decoded frame. The
            // handler then restores the earlier setting, hides the native splash and unsubscribes,
            // so the splash stays until the video shows a picture. It is declared as null first so
            // the lambda can remove itself.
            VideoPlayer.FrameReadyEventHandler frameReadyHandler = null;
            bool oldSendFrameReadyEvents = _mIntroPlayer.sendFrameReadyEvents;
            frameReadyHandler = (source, index) =>
            {
                Debug.Log("alvitro player:" + index);
                _mIntroPlayer.sendFrameReadyEvents = oldSendFrameReadyEvents;
                
                Alvitro.HideSplash();
                
                _mIntroPlayer.frameReady -= frameReadyHandler;
            };
        
            _mIntroPlayer.frameReady += frameReadyHandler;
            _mIntroPlayer.sendFrameReadyEvents = true;
        }
        
        private void IntroVideoPlayEnd(VideoPlayer vp)
        {
            // Fired by loopPointReached when playback reaches the end.
            StartCoroutine(LoadOpEndImage());
        }

        private void PreLoadScene()
        {
            StartCoroutine(LoadSceneAsync());
        }
        
        private IEnumerator LoadSceneAsync()
        {
            // Preloads build index 0 unless it is already active; otherwise it preloads index 1.
            if(SceneManager.GetActiveScene().buildIndex != 0)
                async = SceneManager.LoadSceneAsync(0);
            else
                async = SceneManager.LoadSceneAsync(1);

            // With activation held back, Unity keeps progress at 0.9, which is why the check below
            // uses >= 0.9.
            async.allowSceneActivation = false;
            while (!async.isDone)
            {
                // The scene opens only when loading is ready and the video or end image has
                // finished; the end image is hidden in the same frame.
                if (async.progress >= 0.9f && _videoPlayEnd)
                {
                    async.allowSceneActivation = true;
                    endOpImage.gameObject.SetActive(false);
                }
                yield return new WaitForEndOfFrame();
            }
            
            yield return new WaitForEndOfFrame();
        }

        private IEnumerator JumpAction()
        {
            // Needs at least one icon, because entry 0 is read before the null test below.
            GameObject SDKButton = _alvitroGlobal.enterIconList[0];
            Vector3 curPos = SDKButton.transform.position;
            // Moves the icon 50 world units up over 0.2 s and back. Four half-moves make two
            // bounces of about 0.8 s in total.
            Vector3 targetPos = curPos + new Vector3(0, 50, 0);
            float singleTime = 0.2f;
            float elapsedTime = 0f;
            bool up = true;
            float totalCount = 4;
            float jumpcount = 0;
            if(SDKButton != null)
            {
                while(true)
                {
                    elapsedTime += Time.deltaTime;
                    if (up == true)
                    {
                        // Mathf.Min clamps the overshoot of the last frame, so each half-move ends
                        // exactly on its target.
                        SDKButton.transform.position = Vector3.Lerp(curPos, targetPos, Mathf.Min(1f, elapsedTime / singleTime));
                    }
                    else
                    {
                        SDKButton.transform.position = Vector3.Lerp(targetPos, curPos, Mathf.Min(1f, elapsedTime / singleTime));
                    }
                    if (elapsedTime >= singleTime)
                    {
                        elapsedTime = 0;
                        up = !up;
                        jumpcount++;
                        if (jumpcount >= totalCount)
                        {
                            StopCoroutine("JumpAction");
                            // Clearing the flag lets the next Jump call start a new bounce.
                            inJumping = false;
                            yield return null;
                        }
                    }
                    yield return null;
                }
            }

            yield return null;
        }

        public IEnumerator StartJump()
        {
            // Uses scaled time, so a timeScale of 0 also delays the jump.
            yield return new WaitForSeconds(1f);

            // Started by name, so that JumpAction can stop itself by the same string.
            StartCoroutine("JumpAction");
        }

        public void Jump()
        {
            // Ignored while a jump is waiting or running.
            if (inJumping)
                return;

            inJumping = true;
            StartCoroutine("StartJump"); 
        }

        private void OnApplicationPause(bool pause)
        {
            Debug.Log("ValraDex pause:" + pause);
            // Set to 1 only by a fade call that hides the icons after an icon click. Pausing then
            // shows them again without fade, ready for when the app returns. That call stores 0,
            // so this happens once per click.
            if (pause && PlayerPrefs.HasKey("AlvitroShowSDKUI")
                      && PlayerPrefs.GetInt("AlvitroShowSDKUI") == 1)
            {
                ShowSDKUI(true, false);
            }
        }
        
        private void OnApplicationFocus(bool hasFocus)
        {
            Debug.Log("ValraDex HasFocus:" + hasFocus);
        }

        public static void ShowSDKUI(bool bShow, bool bFadeOut = false)
        {
            // Only a fade call while showUI is true stores 1; every other call, including the
            // re-show from a pause, stores 0.
            if (showUI && bFadeOut)
            {
                PlayerPrefs.SetInt("AlvitroShowSDKUI", 1);
            }
            else
            {
                PlayerPrefs.SetInt("AlvitroShowSDKUI", 0);
            }
            
            Debug.Log($"{System.DateTime.Now.ToLongTimeString()}ShowSDKUI " + bShow);
            foreach (GameObject sdkEnterIcon in _alvitroGlobal.enterIconList)
            {
                // Without fade every icon is switched directly. With fade, icons lacking an
                // Animator are switched directly too.
                if (!bFadeOut)
                {
                    sdkEnterIcon.SetActive(bShow);
                }
                else
                {
                    Animator sdkAnimator = sdkEnterIcon.GetComponent<Animator>();
                    if (sdkAnimator == null)
                    {
                        sdkEnterIcon.SetActive(bShow);
                    }
                    else
                    {
                        // "Fade" is true when hiding, so the animator plays its fade-out.
                        sdkAnimator.SetBool("Fade", !bShow);
                        // When hiding and the animator's fadeFlag is false, the icon is
                        // deactivated at once instead of waiting for the animation.
                        if (!sdkAnimator.GetBool("fadeFlag") && !bShow)
                        {
                            sdkEnterIcon.SetActive(bShow);
                        }
                        // When showing, an inactive icon is reactivated so its animator can run at
                        // all.
                        if (!sdkEnterIcon.activeSelf)
                        {
                            sdkEnterIcon.SetActive(bShow);
                        }
                    }
                }
            }
            
            // Showing icons also starts a login if none has happened yet.
            if(!AlvitroHelper.IsLogged && bShow)
                AlvitroHelper.Login();
        }

        private void ChangedActiveScene(Scene current, Scene next)
        {
            string currentName = current.name;
            string nextName = next.name;

            // With no scene list the icons are shown on every change while showUI is true and are
            // never hidden here.
            if (mainSceneNames.Length == 0)
            {
                if (showUI)
                {
                    ShowSDKUI(true, false);
                }
                return;
            }

            // Matches names exactly. With mainSceneNames {"Menu"}, switching to "Level1" hides the
            // icons and returning to "Menu" shows them.
            bool contains = mainSceneNames.ToList().IndexOf(nextName) >= 0;
            
            if(!contains)
                ShowSDKUI(false, false);
            else
            {
                if (showUI)
                {
                    ShowSDKUI(true, false);
                }
            }
        }

        private IEnumerator LoadOpEndImage()
        {
            // The video image is hidden first, so either the end image or nothing covers the
            // screen until the scene switches.
            _mVideoRawImage.gameObject.SetActive(false);

            if (endOpSprite == null)
            {
                // With no end image the scene may open on the next poll of LoadSceneAsync.
                _videoPlayEnd = true;
                yield return null;
            }
            else
            {
                endOpImage.GetComponent<Image>().sprite = endOpSprite;
                endOpImage.gameObject.SetActive(true);
                // Real-time wait, so timeScale does not change how long the end image stays.
                yield return new WaitForSecondsRealtime(endOpSecondsTime);
                _videoPlayEnd = true;
            }
        }

        private void InitLog()
        {
            // The file is deleted on each launch, so it holds only the current session.
            logPath = Application.persistentDataPath + "/outLog.txt";

            if (File.Exists(logPath))
            {
                File.Delete(logPath);
            }
            
            Application.logMessageReceived += HandleLog;
        }

        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Opens, appends one line and closes for every message; the stack trace and log type
            // are not written.
            using (StreamWriter writer = new StreamWriter(logPath, true, Encoding.UTF8))
            {
                writer.WriteLine("ValraDex: " + logString);
            }
        }
    }
}
