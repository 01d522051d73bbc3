/*
 * Loads an AdUnion splash (open) ad through Android calls. ShowJalreTro, run when the game opens
 * or a stage ends, creates the Java splash on the UI thread inside the root layout; the SDK shows
 * it as soon as it has loaded and closes it when the player dismisses it or its time is up. A
 * failed load is only logged.
 */
using AdUnion;
using UnityEngine;

namespace JalreTro {
public class AlvitroOpenAd : JalreTro, jalreTroInterface
{
    private AndroidJavaObject splashAd;

    public void loadOpenAd()
    {
        Debug.Log("load open ad");
        AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            splashAd = new AndroidJavaObject("com.mob4399.adunion.AdUnionSplash", AdUnionContext.GetInstance().GetActivity(), AdUnionContext.GetInstance().GetRootLayout(), pAdPlacement.placement_id, new OnAuSplashAdListenerProxy());
        }));
    }

    public void ShowJalreTro(){
        loadOpenAd();
    }
    public void CloseJalreTro() {
        splashAd = null;
    }

    public class OnAuSplashAdListenerProxy : AndroidJavaProxy
    {
        /// <summary>
        /// Unity invokes the methods below by the Java listener's method names, so each name and
        /// parameter list must match that interface.
        /// </summary>
        public OnAuSplashAdListenerProxy() : base("com.mob4399.adunion.listener.OnAuSplashAdListener")
        {
        }

        void onSplashLoaded()
        {
            LogUtils.print("Splash loaded");
        }
        void onSplashFailed(string message)
        {
            LogUtils.print("Splash failed:" + message);
        }
        void onSplashExposure()
        {
            LogUtils.print("Splash shown");
        }
        void onSplashClicked()
        {
            LogUtils.print("Splash clicked");
        }
        void onSplashClosed()
        {
            LogUtils.print("Splash closed");
        }
    }

}

}
