/*
 * Loads an AdUnion banner through Android calls and docks it at the bottom of the root layout.
 * loadBannerAd destroys the banner it holds, then creates the Java banner on the UI thread with a
 * listener proxy. The proxy's loaded callback adds the view and fires a static one-shot action.
 * After ShowJalreTro, that action runs showBannerAd, which requests an ad unless the player is
 * premium. The success and failure callbacks set adBannerLoadFlag.
 */
using AdUnion;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JalreTro {
public class AlvitroBannerAd : JalreTro, jalreTroInterface
{
    /// <summary>
    /// These values equal Android's layout-size and gravity constants and are passed straight to
    /// FrameLayout.LayoutParams.
    /// </summary>
    static int MATCH_PARENT = -1;
    static int WRAP_CONTENT = -2;

    static int GRAVITY_CENTER_TIGHT=21;
    static int GRAVITY_TOP=48;
    static int GRAVITY_TOP_CENTER=49;
    static int GRAVITY_BOTTOM=80;
    static int GRAVITY_CENTER_BOTTOM=81;
    static int GRAVITY_RIGHT_BOTTOM=85;

    private AndroidJavaObject banner;

    public static OnAuBannerAdListenerProxy listener = null;

    private bool adBannerLoadFlag = false;

    public void loadBannerAd(bool showAd = false)
    {
        Debug.Log("load bannera ad");
        removeBannerAd();
        // The Java banner is created later on the UI thread, so banner can still be null right
        // after this method returns.
        AdUnion.AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            //在这个回调中，创建banner实体，这里一定要创建一个代理类。
            OnAuBannerAdListenerProxy listenerProxy = new OnAuBannerAdListenerProxy(AdUnion.AdUnionContext.GetInstance().GetRootLayout());
            banner = new AndroidJavaObject("com.mob4399.adunion.AdUnionBanner", AdUnion.AdUnionContext.GetInstance().GetActivity(), pAdPlacement.placement_id, listenerProxy);
        }));
        // 展示回调
        if (showAd)
        {
            // The action is static and is cleared after it fires, so showBannerAd runs once, on
            // the next banner-loaded callback from any proxy.
            OnAuBannerAdListenerProxy.BannerCallbackOnceAction += showBannerAd;
        }

    }

    public void showBannerAd()
    {
        // Premium players never request a banner.
        if (ValraDex.AlvitroHelper.IsPremiumAccount == false)
        {
            Debug.Log("alvitro showBannerAd");
            OnAuBannerAdListenerProxy.BannerCallbackOnceAction += this.successBannerLoadFlag;
            OnAuBannerAdListenerProxy.BannerFailCallbackOnceAction += this.failedBannerLoadFlag;
            AdUnion.LogUtils.print("loadBanner---");
            AdUnion.AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
            {
                // If the UI-thread creation has not run yet, the request is skipped with no error.
                if (banner != null)
                {
                    banner.Call("loadAd");
                }
            }));
        }
    }

    void successBannerLoadFlag() {
        adBannerLoadFlag = true;
    }

    void failedBannerLoadFlag() {
        adBannerLoadFlag = false;
    }

    public void removeBannerAd()
    {
        // Destroying the Java banner takes its view off the screen; the next ShowJalreTro loads a
        // new one.
        AdUnion.AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            if (banner != null)
            {
                banner.Call("destroy");
                banner = null;
            }
        }));
    }
    public void hideBannerAd()
    {
        
    }
    public void reshowBannerAd()
    {
        
    }

    public void ShowJalreTro(){
        loadBannerAd(true);
    }
    public void CloseJalreTro() {
        removeBannerAd();
    }

    // 展示回调系列
    public class OnAuBannerAdListenerProxy : AndroidJavaProxy
    {
        private AndroidJavaObject parentContainer;
        private AndroidJavaObject bannerView;

        /// <summary>
        /// Static and shared by every banner; each one-shot action is cleared after it runs.
        /// </summary>
        public static Action BannerCallbackOnceAction;
        public static Action BannerFailCallbackOnceAction;
        public static Action BannerCloseOnceAction;

        /// <summary>
        /// Unity invokes the methods below by the Java listener's method names, so each name and
        /// parameter list must match that interface.
        /// </summary>
        public OnAuBannerAdListenerProxy(AndroidJavaObject parent) : base("com.mob4399.adunion.listener.OnAuBannerAdListener")
        {
            parentContainer = parent;
        }

        void onBannerClicked()
        {
            LogUtils.print("Banner Clicked");
            // 点击回调

        }
        void onBannerClosed()
        {

            // 关闭
            if (parentContainer != null && bannerView != null)
            {
                // The view is detached only if a banner has been loaded into this proxy.
                parentContainer.Call("removeView", bannerView);
            }
            if (BannerCloseOnceAction != null)
            {
                BannerCloseOnceAction();
            }
            // Cleared even when already empty, so a subscriber hears only one close.
            BannerCloseOnceAction = null;
            LogUtils.print("close Banner");
            // 关闭回调
            
        }
        void onBannerLoaded(AndroidJavaObject mBannerView)
        {
            LogUtils.print("Banner loaded");
            // 请求成功
            AdUnion.AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
            {
                // 加载显示Banner

                bannerView = mBannerView;
                // bannerView is set inside this UI-thread runnable, so a close that arrives before
                // the runnable runs finds it null and removes nothing.
                AndroidJavaObject layoutParams = null;
                // 底部展示
                layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", WRAP_CONTENT, WRAP_CONTENT, GRAVITY_CENTER_BOTTOM);
                // The view is added with wrap-content width and height, anchored at the bottom
                // centre.
                parentContainer.Call("addView", mBannerView, layoutParams);
                
            }));
            // Fires without waiting for the runnable above, so the view may not be attached yet
            // when the action runs.
            if (BannerCallbackOnceAction != null)
            {
                BannerCallbackOnceAction();
                BannerCallbackOnceAction = null;
            }

        }
        void onBannerFailed(string message)
        {
            LogUtils.print("Banner onBannerLoadFailed:" + message);
            // 请求失败
            if (BannerFailCallbackOnceAction != null)
            {
                BannerFailCallbackOnceAction();
                BannerFailCallbackOnceAction = null;
            }
        }
    }

}

}
