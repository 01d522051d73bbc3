// Stand-ins for the Java classes of the AdUnion ad SDK, under the class and listener names the
// game's code uses. Callbacks reach the listener proxies on the next frame(s), never inside the call:
//   com.mob4399.adunion.AdUnionSDK        static init(context, appId, OnAuInitListener) -> onSucceed()
//   com.mob4399.adunion.AdUnionBanner     (activity, placementId, OnAuBannerAdListener): loads when made
//                                         -> onBannerLoaded(view); loadAd() loads again; destroy() takes the view off
//   com.mob4399.adunion.AdUnionNative     (activity, placementId, NativeAdSize, AuNativeAdListener): loads when
//                                         made -> onNativeAdLoaded(view); onNativeAdExposure() once the view is
//                                         added to a layout; destroy() takes the view off
//   com.mob4399.adunion.model.NativeAdSize (width, height)
//   com.mob4399.adunion.AdUnionInterstitial   (activity, placementId, OnAuInterstitialAdListener)   prefix onInterstitial
//   com.mob4399.adunion.AdUnionFullScreenVideo (activity, placementId, OnAuFullScreenVideoAdListener) prefix onVideoAd
//   com.mob4399.adunion.AdUnionSplash     (activity, container, placementId, OnAuSplashAdListener)      prefix onSplash
//                                         full-screen ads load when made -> <prefix>Loaded(); show() ->
//                                         <prefix>Exposure(), and the viewer closes it 3 s later -> <prefix>Closed().
//                                         A splash shows itself once loaded.
//   com.mob4399.adunion.AdUnionRewardVideo (activity, placementId, OnAuRewardVideoAdListener): no ad is ever
//                                         available: when made and on show() -> onVideoAdFailed("no ad available"),
//                                         so no reward callback is ever made.
// Listener interfaces are under com.mob4399.adunion.listener.

namespace UnityEngine
{
    internal static class AdUnionJava
    {
        internal const float ShowSeconds = 3f;
        internal const string NoAd = "no ad available";

        internal static void Register()
        {
            JavaObject sdk = new JavaObject("com.mob4399.adunion.AdUnionSDK");
            sdk.Methods["init"] = a =>
            {
                AndroidJavaProxy listener = JavaVM.Arg<AndroidJavaProxy>(a);
                JavaThread.Post(() => JavaVM.Callback(listener, "onSucceed"));
                return null;
            };
            JavaVM.Define(sdk.ClassName, sdk, null);

            JavaVM.Define("com.mob4399.adunion.AdUnionBanner", null, a => new ViewAd("com.mob4399.adunion.AdUnionBanner", "onBannerLoaded", null, JavaVM.Arg<AndroidJavaProxy>(a)));
            JavaVM.Define("com.mob4399.adunion.AdUnionNative", null, a => new ViewAd("com.mob4399.adunion.AdUnionNative", "onNativeAdLoaded", "onNativeAdExposure", JavaVM.Arg<AndroidJavaProxy>(a)));
            JavaVM.Define("com.mob4399.adunion.model.NativeAdSize", null, a =>
            {
                JavaObject size = new JavaObject("com.mob4399.adunion.model.NativeAdSize");
                size.Fields["width"] = a[0];
                size.Fields["height"] = a[1];
                return size;
            });
            JavaVM.Define("com.mob4399.adunion.AdUnionInterstitial", null, a => new FullScreenAd("com.mob4399.adunion.AdUnionInterstitial", "onInterstitial", JavaVM.Arg<AndroidJavaProxy>(a), true, false));
            JavaVM.Define("com.mob4399.adunion.AdUnionFullScreenVideo", null, a => new FullScreenAd("com.mob4399.adunion.AdUnionFullScreenVideo", "onVideoAd", JavaVM.Arg<AndroidJavaProxy>(a), true, false));
            JavaVM.Define("com.mob4399.adunion.AdUnionSplash", null, a => new FullScreenAd("com.mob4399.adunion.AdUnionSplash", "onSplash", JavaVM.Arg<AndroidJavaProxy>(a), true, true));
            JavaVM.Define("com.mob4399.adunion.AdUnionRewardVideo", null, a => new FullScreenAd("com.mob4399.adunion.AdUnionRewardVideo", "onVideoAd", JavaVM.Arg<AndroidJavaProxy>(a), false, false));
        }

        /// <summary>An ad that brings a view for the game to place (banner, native).</summary>
        private sealed class ViewAd : JavaObject
        {
            private readonly JavaView m_View = new JavaView("android.view.View");
            private readonly AndroidJavaProxy m_Listener;
            private readonly string m_Loaded;

            public ViewAd(string className, string loaded, string exposure, AndroidJavaProxy listener) : base(className)
            {
                m_Listener = listener;
                m_Loaded = loaded;
                if (exposure != null)
                    m_View.OnAttached = () => JavaThread.Post(() => JavaVM.Callback(m_Listener, exposure));
                Methods["loadAd"] = a => { Load(); return null; };
                Methods["destroy"] = a => { m_View.Detach(); return null; };
                Load();
            }

            private void Load()
            {
                JavaThread.Post(() => JavaVM.Callback(m_Listener, m_Loaded, m_View));
            }
        }

        /// <summary>An ad that covers the screen while shown (interstitial, full-screen video, splash, rewarded video).</summary>
        private sealed class FullScreenAd : JavaObject
        {
            private readonly AndroidJavaProxy m_Listener;
            private readonly string m_Prefix;
            private readonly bool m_Available;
            private bool m_Loaded;
            private bool m_ShowWhenLoaded;

            public FullScreenAd(string className, string prefix, AndroidJavaProxy listener, bool available, bool showWhenLoaded) : base(className)
            {
                m_Listener = listener;
                m_Prefix = prefix;
                m_Available = available;
                m_ShowWhenLoaded = showWhenLoaded;
                Methods["show"] = a => { Show(); return null; };
                JavaThread.Post(Load);
            }

            private void Load()
            {
                if (!m_Available)
                {
                    JavaVM.Callback(m_Listener, m_Prefix + "Failed", NoAd);
                    return;
                }
                m_Loaded = true;
                JavaVM.Callback(m_Listener, m_Prefix + "Loaded");
                if (m_ShowWhenLoaded)
                    Show();
            }

            private void Show()
            {
                if (!m_Available)
                {
                    JavaThread.Post(() => JavaVM.Callback(m_Listener, m_Prefix + "Failed", NoAd));
                    return;
                }
                // A show asked for before the ad has loaded waits for the load.
                m_ShowWhenLoaded = !m_Loaded;
                if (!m_Loaded)
                    return;
                JavaThread.Post(() => JavaVM.Callback(m_Listener, m_Prefix + "Exposure"));
                JavaThread.Post(() => JavaVM.Callback(m_Listener, m_Prefix + "Closed"), ShowSeconds);
            }
        }
    }
}
