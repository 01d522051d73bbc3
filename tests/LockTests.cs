// J28 Locks and purchases: area locks, the kid lock gate, purchases (unpaid), rewarded-ad unlock, parents' panel.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SoundTests;

public class LockTests
{
    readonly List<string> m_Log = new List<string>();

    /// <summary>The services scene: app settings, GUI, state, sounds, analytics, locks, ads and the ad glue.</summary>
    void Services(bool services = false)
    {
        Application.logMessageReceived += (m, s, t) => m_Log.Add(m);
        // The SDK's account state as its reply leaves it: nothing paid.
        typeof(ValraDex.AlvitroHelper).GetMethod("OnAccountReply", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { "{\"premium\":false,\"areas\":[]}" });
        Scene<App>(a => a.Services = services);
        TestHost.Make<GuiElementsManager>();
        var gui = new GameObject("GuiCamera").AddComponent<Camera>();
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        Scene<GlobalDestinationManager>(g => { g.m_GuiCamera = gui; Set(g, "m_EventSystem", events); });
        TestHost.Make<StateManager>().SetState(new GameStateBase());
        Sounds();
        TestHost.Make<AnalyticsManager>();
        TestHost.Make<GlobalLocksManager>();
        TestHost.Make<LocksManager>();
        TestHost.Make<AdsInitialize>();
        var cover = new GameObject("Cover");
        cover.SetActive(false);
        Scene<Loader>(l => Set(l, "m_Root", cover));
        KidLockPanel();
        Scene<JalreTroControl>(c =>
        {
            Set(c, "alvitroInitad", c.gameObject.AddComponent<JalreTro.JalreTroInit>());
            Set(c, "alvitroBannerAd", new GameObject("Banner", typeof(JalreTro.AlvitroBannerAd)));
            Set(c, "alvitroRewardAd", new GameObject("Reward", typeof(JalreTro.AlvitroRewardAd)));
            c.RewardAdUI = Inactive("RewardAdUI");
            c.BannerAdUI = Inactive("BannerAdUI");
            c.NetworkErrorGo = Inactive("NetworkError");
        });
    }

    static GameObject Inactive(string name) { var g = new GameObject(name); g.SetActive(false); return g; }

    static GameObject Child(Transform parent, string name, params System.Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>The kid lock under the GUI root: its camera beside it, keypad 1-9, texts and back buttons; one question, "7+5" = 12.</summary>
    static KidLock KidLockPanel()
    {
        var root = new GameObject("KidLockRoot").transform;
        Child(root, "Camera", typeof(Camera));
        var kid = Child(root, "KidLock");
        kid.SetActive(false);
        var panel = Child(kid.transform, "Panel").transform;
        for (int i = 1; i <= 9; i++) Child(panel, i.ToString(), typeof(Button));
        Child(panel, "QuestionText", typeof(Text));
        Child(panel, "AnswerText", typeof(Text));
        Child(panel, "BackgroundBack", typeof(Button));
        Child(panel, "Back", typeof(Button));
        var k = kid.AddComponent<KidLock>();
        var denied = kid.AddComponent<Animation>();
        denied.clip = new AnimationClip("denied", 0.5f);
        denied.AddClip(denied.clip, "denied");
        Set(k, "m_Questions", new[] { "7+5" });
        Set(k, "m_Answers", new[] { "12" });
        Set(k, "m_DeniedAnimation", denied);
        kid.SetActive(true);
        return k;
    }

    static void Press(string key) => KidLock.Instance.transform.Find("Panel/" + key).GetComponent<Button>().onClick.Invoke();

    /// <summary>An area lock as the floor holds it: the loader, its lock prefab (inactive until shown) and the SDK lock controller.</summary>
    static LockLoader Area(string key, params string[] others)
    {
        var prefab = EngineHost.CreatePrefab("FloorLock");
        prefab.SetActive(false);
        var bg = Child(prefab.transform, "Background", typeof(SpriteRenderer));
        var dialog = Child(prefab.transform, "Dialog");
        var normal = Child(prefab.transform, "Normal");
        var noBuy = Child(prefab.transform, "NoBuy");
        var blocker = Child(prefab.transform, "Blocker", typeof(PhysicsBody));
        Child(prefab.transform, "Capsule", typeof(PhysicsCapsule));
        var l = prefab.AddComponent<FloorLockType>();
        Set(l, "m_Background", bg.GetComponent<SpriteRenderer>());
        Set(l, "m_BackgroundAlphaRamp", 0.8f);
        Set(l, "m_Blockers", new[] { blocker.GetComponent<PhysicsBody>() });
        Set(l, "m_Dialog", dialog.transform);
        Set(l, "m_DialogBodies", new PhysicsBody[0]);
        Set(l, "m_NormalObjects", new[] { normal });
        Set(l, "m_NoPurchaseObject", noBuy);

        var sdkLock = new GameObject("AlvitroLock");
        var floor = new GameObject("Floor_" + key);
        floor.SetActive(false);
        var ctrl = floor.AddComponent<AlvitroFloorLockController>();
        ctrl.floorLocks = new[] { sdkLock };
        var loader = floor.AddComponent<LockLoader>();
        loader.alvitroFloorLockController = ctrl;
        Set(loader, "m_MainKey", key);
        Set(loader, "m_OtherKeys", new List<string>(others));
        Set(loader, "m_PrefabNoAds", prefab);
        floor.SetActive(true);
        return loader;
    }

    static FloorLockType LockOf(LockLoader l) => l.GetComponentInChildren<FloorLockType>(true);

    static bool Blocks(FloorLockType l) => l.transform.Find("Blocker").GetComponent<PhysicsBody>().GetHash().Count == 0;

    [Fact]
    public void J28_AreaLock_IsBuiltByItsLoader_AndStaysLockedWithoutAPurchase()
    {
        TestHost.Boot();
        Services();
        var loader = Area("mountain_island", "unlock_all_floors");
        EngineHost.Step();
        var floorLock = LockOf(loader);
        Assert.Contains(floorLock, LocksManager.Instance.GetLockTypes());
        Assert.False(floorLock.gameObject.activeSelf);
        EngineHost.Run(2.1f);                                         // shown 2 s after the floor wakes
        Assert.True(floorLock.gameObject.activeSelf);
        Assert.True(floorLock.IsLocked());
        Assert.True(Blocks(floorLock));
        Assert.True(floorLock.transform.Find("Dialog").gameObject.activeSelf);
        Assert.Equal(6f, floorLock.GetComponentInChildren<PhysicsCapsule>().GetRadius());

        floorLock.OnCommand("BuyLocal");                              // the SDK's purchase area and the reward-ad offer
        Assert.Contains("[AlvitroSDK] iapAreaSet F", m_Log);
        Assert.True(JalreTroControl.Instance.RewardAdUI.activeSelf);
        EngineHost.Run(3f);
        Assert.True(floorLock.gameObject.activeSelf && floorLock.IsLocked());
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("mountain_island"));
    }

    static LockTime Countdown()
    {
        var text = new GameObject("Time", typeof(MeshRenderer)).AddComponent<TextMesh>();
        return Scene<LockTime>(t => Set(t, "m_TextMesh", text));
    }

    [Fact]
    public void J28_Unlocks_OpenTheirLocks_AreSaved_AndTimedOnesRunOut()
    {
        string data = TestHost.Boot();
        Services();
        var floors = Area("unlock_all_floors");
        var mountain = Area("mountain_island", "unlock_all_floors");
        var forest = Area("forest_island");
        var countdown = Countdown();
        Set(forest, "m_LockTime", countdown);
        EngineHost.Run(2.1f);

        GlobalLocksManager.Instance.Unlock("unlock_all_floors");     // a purchase's receipt
        Assert.False(LockOf(floors).IsLocked());
        Assert.False(LockOf(mountain).IsLocked());                    // opened by its other key
        Assert.False(Blocks(LockOf(mountain)));
        Assert.False(LockOf(mountain).transform.Find("Dialog").gameObject.activeSelf);
        Assert.True(LockOf(forest).IsLocked());

        GlobalLocksManager.Instance.Unlock("forest_island", 90);     // a rewarded ad's 90 s
        EngineHost.Step();
        Assert.False(LockOf(forest).IsLocked());
        Assert.Equal("01:30", countdown.GetComponentInChildren<TextMesh>(true).text);
        Assert.Contains("\"PersistentLocks\":[\"unlock_all_floors\"]", PlayerPrefs.GetString("LocksJson"));
        Assert.Contains("\"m_TempLocks\":[\"forest_island\"]", PlayerPrefs.GetString("LocksJson"));

        EngineHost.Reset();                                           // a restart restores both
        Application.SetPersistentDataPath(data);
        Services();
        floors = Area("unlock_all_floors");
        forest = Area("forest_island");
        EngineHost.Run(2.1f);
        Assert.False(LockOf(floors).IsLocked());
        Assert.False(LockOf(forest).IsLocked());

        GlobalLocksManager.Instance.Unlock("mountain_island", 0);    // a timed unlock that has run out
        EngineHost.Step();
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("mountain_island"));
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("dragon_creator"));
    }
}
