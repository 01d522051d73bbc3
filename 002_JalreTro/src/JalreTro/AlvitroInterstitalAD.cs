/*
 * Loads and shows an AdUnion interstitial through Android calls. ShowJalreTro, run when
 * JalreTroControl lets an interstitial through its 60-second pacing, creates the Java interstitial
 * on the UI thread, which starts its load; the listener proxy shows it once it has loaded. The
 * SDK closes it when the player dismisses it. A failed load is only logged.
 */
using AdUnion;
using UnityEngine;

namespace JalreTro {
public class AlvitroInterstitalAD : JalreTro, jalreTroInterface
{
    private AndroidJavaObject interstitialAd;

    public void loadInterstitialAd()
    {
        Debug.Log("load interstitial ad");
        AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            // A new interstitial replaces the one held, so each request loads afresh.
            interstitialAd = new AndroidJavaObject("com.mob4399.adunion.AdUnionInterstitial", AdUnionContext.GetInstance().GetActivity(), pAdPlacement.placement_id, new OnAuInterstitialAdListenerProxy(this));
        }));
    }

    public void showInterstitialAd()
    {
        AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            if (interstitialAd != null)
            {
                interstitialAd.Call("show");
            }
        }));
    }

    public void ShowJalreTro(){
        loadInterstitialAd();
    }
    public void CloseJalreTro() {
        interstitialAd = null;
    }

    private class OnAuInterstitialAdListenerProxy : AndroidJavaProxy
    {
        private AlvitroInterstitalAD owner;

        /// <summary>
        /// Unity invokes the methods below by the Java listener's method names, so each name and
        /// parameter list must match that interface.
        /// </summary>
        public OnAuInterstitialAdListenerProxy(AlvitroInterstitalAD ad) : base("com.mob4399.adunion.listener.OnAuInterstitialAdListener")
        {
            owner = ad;
        }

        void onInterstitialLoaded()
        {
            LogUtils.print("Interstitial loaded");
            owner.showInterstitialAd();
        }
        void onInterstitialFailed(string message)
        {
            LogUtils.print("Interstitial failed:" + message);
        }
        void onInterstitialExposure()
        {
            LogUtils.print("Interstitial shown");
        }
        void onInterstitialClicked()
        {
            LogUtils.print("Interstitial clicked");
        }
        void onInterstitialClosed()
        {
            LogUtils.print("Interstitial closed");
        }
    }

}

}
