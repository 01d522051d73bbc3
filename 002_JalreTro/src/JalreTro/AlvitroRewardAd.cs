/*
 * Loads and shows an AdUnion rewarded video through Android calls. ShowJalreTro, run when the
 * reward UI opens, creates the Java video on the UI thread, which starts its load; showAdVideo
 * plays it, creating it first if needed. The listener proxy's reward callback runs the static
 * rewardVideoCallback (the reward handlers that the game registered) and its close callback runs
 * rewardVideoCloseCallback (which closes the reward UI). A failed load or show is only logged, so
 * no reward is given.
 */
using AdUnion;
using System;
using UnityEngine;

namespace JalreTro {
public class AlvitroRewardAd : JalreTro, jalreTroInterface
{
    private AndroidJavaObject rewardVideo;

    public void loadRewardAd()
    {
        Debug.Log("load reward ad");
        AdUnion.AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            // A new video replaces the one held, so each opening of the reward UI loads afresh.
            rewardVideo = new AndroidJavaObject("com.mob4399.adunion.AdUnionRewardVideo", AdUnion.AdUnionContext.GetInstance().GetActivity(), pAdPlacement.placement_id, new OnAuRewardVideoAdListenerProxy());
        }));
    }

    public void showAdVideo()
    {
        Debug.Log("alvitro showAdVideo");
        if (rewardVideo == null)
        {
            loadRewardAd();
        }
        // Queued after a load started above, so the video exists when this runs; the SDK shows it
        // once it has loaded.
        AdUnion.AdUnionContext.GetInstance().RunOnUIThread(new AndroidJavaRunnable(() =>
        {
            if (rewardVideo != null)
            {
                rewardVideo.Call("show");
            }
        }));
    }

    public void ShowJalreTro(){
        loadRewardAd();
    }
    public void CloseJalreTro() {
        rewardVideo = null;
    }

    public class OnAuRewardVideoAdListenerProxy : AndroidJavaProxy
    {
        /// <summary>
        /// Static and shared by every video; JalreTroControl registers the reward handlers here and
        /// clears both when the reward UI closes.
        /// </summary>
        public static Action rewardVideoCallback;
        public static Action rewardVideoCloseCallback;

        /// <summary>
        /// Unity invokes the methods below by the Java listener's method names, so each name and
        /// parameter list must match that interface.
        /// </summary>
        public OnAuRewardVideoAdListenerProxy() : base("com.mob4399.adunion.listener.OnAuRewardVideoAdListener")
        {
        }

        void onVideoAdLoaded()
        {
            LogUtils.print("RewardVideo loaded");
        }
        void onVideoAdFailed(string message)
        {
            LogUtils.print("RewardVideo failed:" + message);
        }
        void onVideoAdExposure()
        {
            LogUtils.print("RewardVideo shown");
        }
        void onVideoAdClicked()
        {
            LogUtils.print("RewardVideo clicked");
        }
        void onVideoAdRewarded()
        {
            // Only a fully watched video rewards the player.
            LogUtils.print("RewardVideo rewarded");
            if (rewardVideoCallback != null)
            {
                rewardVideoCallback();
            }
        }
        void onVideoAdClosed()
        {
            LogUtils.print("RewardVideo closed");
            if (rewardVideoCloseCallback != null)
            {
                rewardVideoCloseCallback();
            }
        }
    }

}

}
