/*
 * Central singleton for ads. Awake starts the ad SDK. Banner, splash and interstitial requests,
 * and the reward UI, go through checkNetwork, which returns false for premium accounts and, when
 * offline, shows an error object for three seconds. The banner UI appears only after the SDK's
 * banner callback fires. The reward UI opens with the ad and closes through the SDK's close
 * callback, which also clears every reward callback. Interstitials are limited to one per 60
 * seconds by a timestamp in PlayerPrefs, and premium changes arriving through AuthEvent hide the
 * banner.
 */
using System.Collections;
using JalreTro;
using ValraDex;
using UnityEngine;

public class JalreTroControl : AlvitroSingleton<JalreTroControl>
{
    [SerializeField]
    private JalreTroInit alvitroInitad;
    [SerializeField]
    private GameObject alvitroBannerAd;
    [SerializeField]
    private GameObject alvitroRewardAd;
    [SerializeField]
    private GameObject alvitroOpenAd;
    [SerializeField]
    private GameObject alvitroInterstitalAD;


    [SerializeField]
    public GameObject NetworkErrorGo;

    [SerializeField]
    public GameObject RewardAdUI;

    [SerializeField]
    public GameObject BannerAdUI;

    /// <summary>
    /// The Unix epoch, used as the base for the second counts in CountDownTimer.
    /// </summary>
    private static System.DateTime utcTime =new System.DateTime(1970,1,1);

    /// <summary>
    /// Set while a reward click has been logged within the last three seconds.
    /// </summary>
    bool rewardClickLog = false;

    protected override void Awake()
    {
        base.Awake();
        ///初始化广告
        alvitroInitad.initSDK();
    }
    #region 横幅广告
    /// <summary>
    /// 打开横幅广告UI
    /// </summary>
    public void ShowBannerAdUI()
    {
        // Premium accounts never see the banner UI and are never logged for it.
        if (AlvitroHelper.IsPremiumAccount)
            return;
        JalreTroLog.AdViewLog();

        BannerAdUI.SetActive(true);
    }
    /// <summary>
    /// 关闭横幅广告UI
    /// </summary>
    public void CloseBannerAdUI()
    {
        BannerAdUI.SetActive(false);
    }
    /// <summary>
    /// 加载横幅广告
    /// </summary>
    public void LoadBannerAd()
    {

        // The handler is added on every call, before the network check, so it is subscribed even
        // when the call returns early.
        AlvitroBannerAd.OnAuBannerAdListenerProxy.BannerCallbackOnceAction += ShowBannerAdUI;
        if (!checkNetwork())
            return;
        alvitroBannerAd.GetComponent<jalreTroInterface>().ShowJalreTro();

    }

    /// <summary>
    /// 关闭横幅广告
    /// </summary>
    public void CloseBannerAd()
    {
        CloseBannerAdUI();
        // The UI is always hidden, but the SDK close is skipped for premium accounts or when
        // offline.
        if (!checkNetwork())
            return;
        alvitroBannerAd.GetComponent<jalreTroInterface>().CloseJalreTro();

    }
    #endregion


    #region 激励视频
    #region UI
    /// <summary>
    /// 加载激励视频UI
    /// </summary>
    public void ShowRewardAdUI()
    {
        if (!checkNetwork())
            return;
        // The view is logged only when the UI was not already showing, so repeated calls log once
        // per opening.
        if (!RewardAdUI.activeSelf)
        {
            JalreTroLog.RewardAdViewLog();
        }

        RewardAdUI.SetActive(true);

        alvitroRewardAd.GetComponent<jalreTroInterface>().ShowJalreTro();

        // When the ad closes, CloseRewardAdUI runs and nulls both reward callbacks. Handlers added
        // with RewardAdRegisterAction therefore last only until the next close.
        AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCloseCallback += CloseRewardAdUI;
    }
    /// <summary>
    /// 关闭激励视频UI
    /// </summary>
    public void CloseRewardAdUI()
    {
        RewardAdUI.SetActive(false);

        AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCallback = null;
        AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCloseCallback = null;
        // Called here only for its effect of showing the offline message. Its result is ignored.
        checkNetwork();
    }
    #endregion
    /// <summary>
    /// 注册激励视频奖励回调
    /// </summary>
    public void RewardAdRegisterAction(System.Action function)
    {
        AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCallback += function;

    }
    /// <summary>
    /// 如果广告加载成功后执行Action
    /// </summary>
    public void LoadRewardAdAndShowAd()
    {
        // Runs whatever reward handlers are registered, without showing an ad; none after the
        // reward UI has closed.
        if (AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCallback != null)
        {
            AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCallback();
        }
    }

    void resetRewardClickLog()
    {
        rewardClickLog = false;
    }
    /// <summary>
    /// 加载激励视频
    /// </summary>
    public void LoadRewardAd()
    {
        // The first click is logged, then further logs are held back for three seconds: clicks at
        // 0 s, 1 s and 3.5 s log at 0 and 3.5. Invoke finds the reset method by its name string,
        // so renaming it stops the reset.
        if (!rewardClickLog)
        {
            rewardClickLog = true;
            JalreTroLog.RewardAdClickLog();
            Invoke("resetRewardClickLog", 3f);
        }

        // Unlike the other requests, this goes to the SDK with no network or premium check.
        alvitroRewardAd.GetComponent<AlvitroRewardAd>().showAdVideo();

    }

    #endregion

    #region 开屏广告
    /// <summary>
    /// 加载开屏广告
    /// </summary>
    public void LoadOpenAd()
    {

        if (!checkNetwork())
            return;
        alvitroOpenAd.GetComponent<jalreTroInterface>().ShowJalreTro();

    }

    #endregion


    #region 插页广告
    /// <summary>
    /// 加载插页广告
    /// </summary>
    public void LoadInterstitalAD(bool needCountDownTimer=true)
    {
        // CountDownTimer runs first on every call, even when needCountDownTimer is false, so a
        // bypassing call still records the time and can start a new 60-second window.
        if(CountDownTimer()||!needCountDownTimer)
        {
            if (!checkNetwork())
                return;
            alvitroInterstitalAD.GetComponent<jalreTroInterface>().ShowJalreTro();
        }
    }
    #endregion


    #region "购买特权逻辑"
    /// <summary>
    /// 打开特权购买界面，购买成功会关闭所有种类的广告
    /// </summary>
    public void alvitroADVIPAuth()
    {
        JalreTroLog.AdClickLog();
        AlvitroHelper.IAPAreaSet("");
        AlvitroHelper.Auth();
    }

    private void OnEnable()
    {
        AlvitroHelper.AuthEvent += updateAuth;
        // Applies the current premium state at once, as well as reacting to later changes.
        updateAuth(AlvitroHelper.IsPremiumAccount);
    }

    public void updateAuth(bool f)
    {
        if(f)
        {
            BannerAdUI.SetActive(false);
            alvitroBannerAd.GetComponent<jalreTroInterface>().CloseJalreTro();
        }

    }

    private void OnDisable()
    {
        AlvitroHelper.AuthEvent -= updateAuth;
    }

    public static bool CountDownTimer()
    {
        // Whole seconds since the epoch. If the last stored time is 970, a call at 1000 gives 30,
        // returns false and stores nothing. A call at 1030 gives 60, stores 1030 and returns true.
        // The default of "0" lets the first call pass.
        int NowTime = (int)System.DateTime.UtcNow.Subtract(utcTime).TotalSeconds;
        int LastTime = int.Parse(PlayerPrefs.GetString("alvitroCountDownTime", "0"));
        int dTime = NowTime - LastTime;
        if (dTime < 60)
        {
            return false;
        }
        PlayerPrefs.SetString("alvitroCountDownTime", NowTime.ToString());
        return true;

    }

    public bool checkNetwork()
    {
        // For premium accounts every ad request stops here, and no error is shown.
        if (AlvitroHelper.IsPremiumAccount)
            return false;
        bool isConnected = true;
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    // Each offline call starts its own three-second coroutine. An earlier one can
                    // hide the message while a later one is still counting.
                    NetworkErrorGo.SetActive(true);
                    StartCoroutine(showNetworkError());
                    isConnected = false;
                    break;
                }
            default:
                {
                    break;
                }
        }
        return isConnected;
    }

    IEnumerator showNetworkError()
    {
        // Uses the singleton Instance rather than this object.
        JalreTroControl.Instance.NetworkErrorGo.SetActive(true);
        yield return new WaitForSeconds(3);
        JalreTroControl.Instance.NetworkErrorGo.SetActive(false);
    }
    #endregion
}
