/*
 * Button-driven wrappers around the 4399 AdUnion SDK. InitSDK calls the Java SDK class's static
 * init with the activity from adContext, an app id and a listener proxy. Each Load method builds
 * an ad object for a placement id. The Show methods display the interstitial, reward or
 * full-screen ad only if the matching Load stored an object first.
 */
using UnityEngine;
using UnityEngine.UI;
using AdUnion;

public class main : MonoBehaviour {

	AdUnionContext adContext;
	private Transform canvasForm;
	Button initButton;
	Button bannerButton;
	Button splashButton;
	Button loadInterstitialButton;
	Button showInterstitialButton;
	Button nativeButton;
	Button loadRewardVideoButton;
	Button showRewardVideoButton;
	Button loadFullScreenVideo;
	Button showFullScreenVideo;
	AdUnionBanner banner;
	AdUnionInterstitial interstitial;
	AdUnionRewardVideo rewardVideo;
	AdUnionFullScreenVideo fullScreenVideo;

	void Start()
	{

	}

	public void InitSDK()
	{        
		AndroidJavaClass ajc=new AndroidJavaClass("com.mob4399.adunion.AdUnionSDK");
		string appId = "1";
		adContext = AdUnionContext.GetInstance();
		ajc.CallStatic("init",adContext.GetActivity(),appId,new OnAuInitListenerProxy());
	}
		
	public void LoadBanner()
	{
		AdUnion.LogUtils.print("加载banner广告");
		// Each call replaces the stored banner with a new one and loads it.
		banner=new AdUnionBanner("YOUR_BANNER_POSITION_ID");
		banner.loadBanner();
	}

	public void LoadSplash()
	{
		AdUnion.LogUtils.print("加载开屏广告");
		// The splash and native objects are not stored. Building them is all these calls do here.
		new AdUnionSplash("YOUR_SPLASH_POSITION_ID");
	}

		
	public void LoadInterstitial()
	{
		interstitial = new AdUnionInterstitial("YOUR_INTERSTITIAL_POSITION_ID");
	}

	public void ShowInterstitial()
	{
		if(interstitial!=null)
		{
			interstitial.show();
		}
	}


	public void LoadNative()
	{
		new AdUnionNative("YOUR_NATIVE_POSITION_ID");
	}

	public void LoadRewardVideo()
	{
		rewardVideo = new AdUnionRewardVideo("YOUR_REWARD_VIDEO_POSITION_ID");
	}

	public void ShowRewardVideo()
	{
		if(rewardVideo!=null)
		{
			rewardVideo.show();
		}			
	}

	public void LoadFullScreenVideo()
	{
		fullScreenVideo = new AdUnionFullScreenVideo("YOUR_FULLSCREEN_VIDEO_POSITION_ID");
	}

	public void ShowFullScreenVideo()
	{
		if(fullScreenVideo!=null)
		{
			fullScreenVideo.show();
		}	
	}
	void Update () 
	{

	}


}
