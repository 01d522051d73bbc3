/*
 * Runs a floor lock in the scene. It shows or hides the lock's dialog, background and blocking
 * physics bodies, and turns the commands sent to it into a reward-ad request or a timed ad unlock.
 * Lock and OnEnable set the visible state: SetView picks which child objects and bodies are live,
 * and Update fades the background toward the state Lock chose. On enable it looks up a premium
 * flag for a location code mapped from m_MainKey, and it deactivates itself when that flag is set.
 * Ad outcomes come back either as a flag read in Update or through UnlockResult and
 * UnlockResultTemporary, which release the busy state on GlobalLocksManager.
 */
using UnityEngine;
using ValraDex;

/// <summary>
/// Nothing hides both child sets, Normal shows only m_NormalObjects, and NoBuy shows only
/// m_NoPurchaseObject.
/// </summary>
public enum FloorLockTypeView
{
	Nothing,
	Normal,
	NoBuy
}

public class FloorLockType : LockBase
{
	[SerializeField]
	protected SpriteRenderer m_Background;
	[SerializeField]
	protected float m_BackgroundAlphaRamp;
	/// <summary>
	/// Bodies that are enabled while the lock is locked, under a key unique to this instance.
	/// </summary>
	[SerializeField]
	protected PhysicsBody[] m_Blockers;

	[SerializeField]
	protected Transform m_Dialog;
	[SerializeField]
	protected PhysicsBody[] m_DialogBodies;
	[SerializeField]
	protected Transform m_LockEffectTransform;
	[SerializeField]
	protected GameObject[] m_NormalObjects;
	[SerializeField]
	protected GameObject m_NoPurchaseObject;

	/// <summary>
	/// Not read or written in this class.
	/// </summary>
	protected FloorLockTypeView m_View;
	protected bool m_PriceUpdated;
	/// <summary>
	/// Starts true, so a lock counts as locked until Lock(false) runs.
	/// </summary>
	public bool m_Locked = true;

	protected float m_BackgroundAlpha;
	/// <summary>
	/// Sign of the running fade: 1 fades in, -1 fades out, 0 means no fade is active.
	/// </summary>
	protected int m_BackgroundAlphaDirection;

	/// <summary>
	/// Each normal object is active only for Normal, and the no-purchase object only for NoBuy.
	/// Their child physics bodies are toggled under the key "e" both before and after SetActive,
	/// and each scale is reset to one.
	/// </summary>
	public void SetView(FloorLockTypeView v)
	{
		foreach (GameObject g in m_NormalObjects)
		{
			bool enab = v == FloorLockTypeView.Normal;
			StaticRunChilds<PhysicsBody>(g.transform, 
				new ComponentRunnerDelegate<PhysicsBody>.Run( b => 
				{
					b.EnableBy(enab, "e"); 
				}));
			g.SetActive(enab);
			StaticRunChilds<PhysicsBody>(g.transform, 
				new ComponentRunnerDelegate<PhysicsBody>.Run( b => 
				{
					b.EnableBy(enab, "e"); 
				}));
			g.transform.localScale = Vector3.one;
		}
		StaticRunChilds<PhysicsBody>(m_NoPurchaseObject.transform, 
			new ComponentRunnerDelegate<PhysicsBody>.Run( b => 
			{
				b.EnableBy(v == FloorLockTypeView.NoBuy, "e"); 
			}));
		m_NoPurchaseObject.SetActive(v == FloorLockTypeView.NoBuy);
		m_NoPurchaseObject.transform.localScale = Vector3.one;
	}

	protected void RefreshLabel()
	{
	}

	public override void PlayEffect(LockEffectType e)
	{
	}

	protected override void Update()
	{
		// Set by the reward-ad callback registered in alvitroRewardAd. The lock is hidden here on
		// the next frame rather than inside the callback.
		if(rewardCallbackFlag){
			rewardCallbackFlag = false;
			gameObject.SetActive(false);
		}
		if (m_BackgroundAlphaDirection != 0)
		{
			// Alpha moves 2 units per second, so a full fade from 0 to 1 takes half a second, or
			// about 0.033 per frame at 60 fps.
			m_BackgroundAlpha += m_BackgroundAlphaDirection * Time.deltaTime * 2;
			m_Background.enabled = true;
			if (m_BackgroundAlphaDirection > 0 && m_BackgroundAlpha >= 1)
			{
				m_BackgroundAlpha = 1;
				m_BackgroundAlphaDirection = 0;
			}
			else if (m_BackgroundAlphaDirection < 0 && m_BackgroundAlpha <= 0)
			{
				m_BackgroundAlpha = 0;
				m_BackgroundAlphaDirection = 0;
				m_Background.enabled = false;
			}
			// The displayed alpha is the ramp scaled by progress. With a ramp of 0.8, a finished
			// fade-in shows 0.8.
			m_Background.color = new Color(1, 1, 1, m_BackgroundAlphaRamp * m_BackgroundAlpha);
		}
	}

	/// <summary>
	/// The order matters here. DialogEnable runs after SetView and clears the view again, so the
	/// final view is Normal when locked and Nothing when unlocked.
	/// </summary>
	public override void Lock(bool locked)
	{
		m_Locked = locked;
		SetView(locked ? FloorLockTypeView.Normal : FloorLockTypeView.Nothing);
		RefreshLabel();

		// A fade only progresses while Update runs, so when the background is outside the active
		// hierarchy the renderer is switched at once instead.
		if (m_Background.gameObject.activeInHierarchy)
		{
			m_BackgroundAlphaDirection = locked ? 1 : -1;
		}
		else
		{
			m_Background.enabled = locked;
		}

		foreach	(PhysicsBody s in m_Blockers)
		{
			// Using the hash code in the key keeps this lock's enable state separate from other
			// users of the same body.
			s.EnableBy(m_Locked, "e_" + GetHashCode());
			s.Refresh();
		}
		DialogEnable(locked);

		// Any open character panel is closed and all input is forced up, so no press carries over
		// into the new state.
		if (CharacterSelection.Instance != null) {
			CharacterSelection.Instance.ClosePanel();
		}
	
		if (InputProcess.Instance != null) {
			InputProcess.Instance.ForceAllUpHard();
		}
	}

	protected void OnEnable()
	{
		// This field is static and shared by every FloorLockType, so the latest OnEnable or
		// OnDisable call decides its value.
		alvitroLockFlag = true;
		RefreshLabel();

		foreach	(PhysicsBody s in m_Blockers)
		{
			s.EnableBy(m_Locked, "e_" + GetHashCode());
			s.Refresh();
		}

		m_BackgroundAlphaDirection = 0;
		// On enable the background snaps straight to its final look with no fade: the full ramp
		// when locked, alpha 0 otherwise.
		m_BackgroundAlpha = 1;
		m_Background.color = new Color(1, 1, 1, m_Locked ? m_BackgroundAlphaRamp * m_BackgroundAlpha : 0);
		m_Background.enabled = m_Locked;
		DialogEnable(m_Locked);

		// Only the four keys below map to a one-letter code. Any other key leaves the code empty.
		string locationStr = "";
		if(this.m_MainKey.Equals("unlock_all_floors")){
			locationStr = "E";
		} else if(this.m_MainKey.Equals("mountain_island")){
			locationStr = "F";
		} else if(this.m_MainKey.Equals("forest_island")){
			locationStr = "G";
		} else if(this.m_MainKey.Equals("dragon_creator")){
			locationStr = "D";
		}
		this.alvitroUpdateChildCapsules(AlvitroHelper.GetInnerIAPPremiumAccount(locationStr));
		// When the premium flag is set, this deactivates the object from inside OnEnable. That
		// triggers OnDisable, which sets the capsule radii back to 0.
		this.gameObject.SetActive(!AlvitroHelper.GetInnerIAPPremiumAccount(locationStr));
	}
	
	protected void OnDisable()
	{
		// Tears down in the reverse direction: view cleared, blockers disabled under this
		// instance's key, child capsules shrunk to radius 0.
		alvitroLockFlag = false;
		SetView(FloorLockTypeView.Nothing);

		foreach	(PhysicsBody s in m_Blockers)
		{
			s.EnableBy(false, "e_" + GetHashCode());
			s.Refresh();
		}
		this.alvitroUpdateChildCapsules(true);
	}

	/// <summary>
	/// Covers inactive children too. true gives radius 0 and false gives radius 6.
	/// </summary>
	private void alvitroUpdateChildCapsules(bool flag){
		object[] tempCaps = this.GetComponentsInChildren(typeof(PhysicsCapsule), true);
		foreach(PhysicsCapsule tempCap in tempCaps){
			if(flag){
				tempCap.SetRadius(0f);
			} else {
				tempCap.SetRadius(6f);
			}
		}
	}

	protected void DialogEnable(bool e)
	{
		// The view is cleared first, so an earlier NoBuy view never survives a dialog change.
		SetView(FloorLockTypeView.Nothing);
		m_Dialog.gameObject.SetActive(e);
		if (e)
		{
			SetView(FloorLockTypeView.Normal);
		}
	}

	protected void DoNoBuy()
	{
		SetView(FloorLockTypeView.Normal);
	}

	protected void DoBuy()
	{
		// While the reward-ad UI is already showing, the request is ignored.
		if(AlvitroSingleton<JalreTroControl>.Instance.RewardAdUI.activeSelf){
			return;
		}
		if(this.m_MainKey.Equals("unlock_all_floors")){
			AlvitroHelper.IAPAreaSet("E");
		} else if(this.m_MainKey.Equals("mountain_island")){
			AlvitroHelper.IAPAreaSet("F");
		} else if(this.m_MainKey.Equals("forest_island")){
			AlvitroHelper.IAPAreaSet("G");
		} else if(this.m_MainKey.Equals("dragon_creator")){
			AlvitroHelper.IAPAreaSet("D");
		}
		this.alvitroRewardAd(false);
	}

	public static bool alvitroLockFlag = true;
	/// <summary>
	/// The pFlag argument is overwritten by the premium lookup before it is read. A reward ad is
	/// shown only when that lookup is false, and its completion sets rewardCallbackFlag.
	/// </summary>
	public void alvitroRewardAd(bool pFlag){
		string locationStr = "";
		if(this.m_MainKey.Equals("unlock_all_floors")){
			locationStr = "E";
		} else if(this.m_MainKey.Equals("mountain_island")){
			locationStr = "F";
		} else if(this.m_MainKey.Equals("forest_island")){
			locationStr = "G";
		} else if(this.m_MainKey.Equals("dragon_creator")){
			locationStr = "D";
		}
		pFlag = AlvitroHelper.GetInnerIAPPremiumAccount(locationStr);
		if(!pFlag){
			AlvitroSingleton<JalreTroControl>.Instance.RewardAdRegisterAction(delegate(){
				rewardCallbackFlag = true;
			});
			AlvitroSingleton<JalreTroControl>.Instance.ShowRewardAdUI();
		}
	}
	private bool rewardCallbackFlag = false;

	protected void DoWatch()
	{
		if (AdsInitialize.CanWatchAds())
		{
			// Continues only when SetBusy(true) returns true. Every later path ends in
			// UnlockResult or UnlockResultTemporary, which call SetBusy(false).
			if (GlobalLocksManager.Instance.SetBusy(true))
			{
				DialogEnable(false);
				GlobalDestinationManager.Instance.SetEventSystem(true);
				new SaveLoadRoutineBase().FreeUpMemory();
				AdsInitialize.Instance.PreloadAd();

				KidLock.Instance.SetAccessGrantedDelegate(delegate()
				{
					new SaveLoadRoutineBase().FreeUpMemory();

					// In the editor, access granted counts as a watched ad and unlocks at once.
					if (Application.isEditor)
					{
						UnlockResultTemporary(LockEffectType.UnlockSucc);
						return;
					}
					AdsInitialize.Instance.WatchAd(UnlockResultTemporary);
				});

				// A denied gate reports failure. Nothing is unlocked, but the busy state and event
				// system are still released.
				KidLock.Instance.SetAccessDeniedDelegate(delegate()
				{
					UnlockResult(LockEffectType.UnlockUnsucc);
				});
				KidLock.Instance.InitLock();
			}
		}
	}

	public override void OnCommand(string command)
	{
		// Strings not listed here are ignored, and the base class log is not called.
		switch (command)
		{
			case "BuyLocal":
				DoBuy();
				break;
			case "NoBuyLocal":
				DoNoBuy();
				break;
			case "WatchAds":
				DoWatch();
				break;
		}
	}

	/// <summary>
	/// Unlocks m_MainKey with no duration on success. The busy state is released and locks are
	/// refreshed on both success and failure.
	/// </summary>
	protected void UnlockResult(LockEffectType result)
	{
		if (result == LockEffectType.UnlockSucc)
		{
			GlobalLocksManager.Instance.Unlock(m_MainKey);
		}

		GlobalDestinationManager.Instance.SetEventSystem(false);
		GlobalLocksManager.Instance.SetBusy(false);
		GlobalLocksManager.Instance.Refresh();
	}

	protected void UnlockResultTemporary(LockEffectType result)
	{
		if (result == LockEffectType.UnlockSucc)
		{
			// The duration is the ad system's unlock time times 60. For example, 30 becomes 1800.
			GlobalLocksManager.Instance.Unlock(m_MainKey, AdsInitialize.Instance.GetUnlockTime() * 60);
		}

		GlobalDestinationManager.Instance.SetEventSystem(false);
		GlobalLocksManager.Instance.SetBusy(false);
		GlobalLocksManager.Instance.Refresh();
	}

	public override bool IsLocked()
	{
		return m_Locked;
	}
}
