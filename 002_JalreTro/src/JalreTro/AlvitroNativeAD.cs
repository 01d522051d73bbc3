/*
 * Shows an AdUnion native ad centred over the game for a few seconds. ShowJalreTro starts a
 * coroutine that, for non-premium players, creates a Java native ad; its listener proxy calls
 * showNative once the view loads. After nativeAutoCloseTimer seconds, or on a click or close,
 * CloseJalreTro runs. One static proxy is shared by every instance, so its stored view and actions
 * belong to the most recent load.
 */
using AdUnion;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JalreTro
{
    public class AlvitroNativeAD : JalreTro, jalreTroInterface
    {
        static int MATCH_PARENT = -1;
        static int WRAP_CONTENT = -2;
        static int GRAVITY_CENTER=17;

        /// <summary>
        /// Seconds before the ad closes on its own, counted in scaled time.
        /// </summary>
        [SerializeField]
        private float nativeAutoCloseTimer = 5.0f;

        /// <summary>
        /// Static, so every instance reads and overwrites the same proxy and its actions.
        /// </summary>
        private static OnAuNativeAdListenerProxy listenerProxy;
        private AndroidJavaObject nativeAd;
        private object thisLock = new object ();

        /// <summary>
        /// The first instance to start creates the shared proxy; later instances reuse it.
        /// </summary>
        void Start() {
            lock (thisLock) {
                if(listenerProxy == null) {
                    listenerProxy = new OnAuNativeAdListenerProxy();
                }
            }
        }

        public void StartLoadNativeAd() {
            // The coroutine is started by name, so renaming loadNativeAdAutoHide breaks this
            // without a compile error.
            StartCoroutine("loadNativeAdAutoHide");
        }

        public void loadNative(bool showAd = false)
        {
            Debug.Log("Developer load native, unit id = " + pAdPlacement.placement_id);
            
            // Also created here in case a load runs before any Start.
            if(listenerProxy == null) {

                listenerProxy = new OnAuNativeAdListenerProxy();
            }
            
            // Only one show is queued at a time; if another is already waiting, this load adds
            // nothing.
            if(showAd && listenerProxy.nativeAdAction == null) {

                Debug.Log("Developer add show native method, unit id = " + pAdPlacement.placement_id);
                listenerProxy.nativeAdAction += showNative;
            }
            
            // Illustrate : Set native ad width and height
            string width = Screen.width.ToString();
            // The screen size in pixels is passed to the SDK as strings.
            string height = Screen.height.ToString();
            // Each call builds a new size object and a new native ad, replacing the previous
            // nativeAd reference.
            AndroidJavaObject adSize = new AndroidJavaObject("com.mob4399.adunion.model.NativeAdSize", width, height);

            // Illustrate : Create a native advertising instance AuNative with parameters
            // The first parameter requests the context context. For specific acquisition methods, please refer to the integration documentation.
            // The second parameter is the advertising space id, which is given by the background when the developer creates an advertising space
            // The third parameter is the advertising display size
            // The fourth parameter is a callback function
            nativeAd = new AndroidJavaObject("com.mob4399.adunion.AdUnionNative", AdUnionContext.GetInstance().GetActivity(), pAdPlacement.placement_id, adSize, listenerProxy);
            
        }

        public void showNative() {
            AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() => {
                // Runs on the UI thread; if no view has loaded yet, only a log line is written.
                if (listenerProxy.nativeAdView != null)
                {
                    // Add Native District Unity
                    AndroidJavaObject layoutParams = null;
                    // The view is added at full width and wrapped height, centred.
                    layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", MATCH_PARENT, WRAP_CONTENT, GRAVITY_CENTER);
                    AdUnionContext.GetInstance().GetRootLayout().Call("addView", listenerProxy.nativeAdView, layoutParams);
                }
                else {
                    Debug.Log("listenerProxy.nativeAdView is NUll");
                }
            }));
        }

        public void cleanNativeView()
        {
            Debug.Log("Developer cleanView native....");
            
            // Closing runs what CleanNativeCallBack holds: the proxy's removal of its view.
            if(listenerProxy.CleanNativeCallBack != null) {
                listenerProxy.CleanNativeCallBack();
            }
        }

        private class OnAuNativeAdListenerProxy : AndroidJavaProxy
        {
            public AndroidJavaObject nativeAdView;

            public Action nativeAdAction;

            public Action AdClickedCallBack;
            public Action AdCloseButtonClickedCallBack;
            public Action CleanNativeCallBack;
            
            /// <summary>
            /// Unity invokes the callbacks below by the Java listener's method names, so each name
            /// and signature must match that interface.
            /// </summary>
            public OnAuNativeAdListenerProxy() : base("com.mob4399.adunion.listener.AuNativeAdListener")
            {
                // Takes the loaded view off the root layout on the UI thread.
                CleanNativeCallBack = () => AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
                {
                    if (nativeAdView != null)
                    {
                        AdUnionContext.GetInstance().GetRootLayout().Call("removeView", nativeAdView);
                    }
                }));
            }
            void onNativeAdLoaded(AndroidJavaObject view)
            {
                // Clear cache view
                
                LogUtils.print("-onNativeAdLoaded-");
                nativeAdView = view;

                AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
                {
                    // indexOfChild returns -1 for a view that is not attached. The view is removed
                    // only if the root layout already holds it at an index above 0.
                    if (view!=null && AdUnionContext.GetInstance().GetRootLayout().Call<int>("indexOfChild", view) > 0 )
                    {
                        AdUnionContext.GetInstance().GetRootLayout().Call("removeView", view);
                    }
                }));
                if (nativeAdAction != null)
                {
                        nativeAdAction();
                }
                // Cleared after running, so each queued show fires on one load only.
                nativeAdAction = null;
            }
            void onNativeAdError(string message)
            {
                LogUtils.print("-onNativeAdError-"+message);
            }
            void onNativeAdExposure()
            {
                LogUtils.print("-onNativeAdExposure-");
            }
            void onNativeAdClicked()
            {
                LogUtils.print("-onNativeAdClicked-");
                if(AdClickedCallBack != null) {
                    AdClickedCallBack();
                }
                // One-shot: cleared after use, and reassigned by loadNativeAdAutoHide for the next
                // load.
                AdClickedCallBack = null;
                
            }
            void onNativeAdClosed()
            {
                LogUtils.print("-onNativeAdClosed-");
                if (nativeAdView != null)
                {
                    // Detaches whichever view the shared proxy loaded last.
                    AdUnionContext.GetInstance().GetRootLayout().Call("removeView", nativeAdView);
                }
                if(AdCloseButtonClickedCallBack != null) {
                    AdCloseButtonClickedCallBack();
                }
                AdCloseButtonClickedCallBack = null;
            }
        }

        public IEnumerator loadNativeAdAutoHide() {
            // Premium players get no ad, and the coroutine ends at once.
            if (ValraDex.AlvitroHelper.IsPremiumAccount == false) {
                loadNative(true);

                    // Setting null first drops handlers left from an earlier load, so each
                    // callback runs CloseJalreTro only once.
                    listenerProxy.AdClickedCallBack = null;
                    listenerProxy.AdClickedCallBack += CloseJalreTro;
                    listenerProxy.AdCloseButtonClickedCallBack = null;
                    listenerProxy.AdCloseButtonClickedCallBack += CloseJalreTro;
                
                // The timer starts whether or not the ad has loaded yet.
                yield return new WaitForSeconds(nativeAutoCloseTimer);
  
                // Runs when the timer ends even if a click or close has already closed the ad.
                CloseJalreTro();

            }
        }

        public void ShowJalreTro(){
            StartLoadNativeAd();
        }
        public void CloseJalreTro() {
            cleanNativeView();
        }
    }
}
