// J28 Locks and purchases: area locks, the kid lock gate, purchases (unpaid), rewarded-ad unlock, parents' panel.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static SoundTests;

public class LockTests
{
    /// <summary>
    /// m_Log collects every message logged to Application, and the tests check SDK and ad lines in
    /// it; xUnit builds a new LockTests for each test, so each test starts with an empty list.
    /// </summary>
    readonly List<string> m_Log = new List<string>();
    /// <summary>
    /// The Loader's root, which stays inactive after a failed ad.
    /// </summary>
    GameObject m_Cover;

    /// <summary>The services scene: app settings, GUI, state, sounds, analytics, locks, ads and the ad glue.</summary>
    void Services(bool services = false)
    {
        // The handler is added before anything logs, so messages from the scene's start are
        // captured too.
        Application.logMessageReceived += (m, s, t) => m_Log.Add(m);
        Account("");                                                  // the SDK's account state: nothing paid
        // The App's Services flag comes from the parameter; the purchase test builds once with it
        // off and once with it on.
        Scene<App>(a => a.Services = services);
        TestHost.Make<GuiElementsManager>();
        var gui = new GameObject("GuiCamera").AddComponent<Camera>();
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        // GlobalDestinationManager gets a GUI camera, an event system and a GUI root transform,
        // each made fresh here.
        Scene<GlobalDestinationManager>(g => { g.m_GuiCamera = gui; g.m_EventSystem = events; g.m_Gui = new GameObject("Gui").transform; });
        TestHost.Make<StateManager>().SetState(new GameStateBase());
        Sounds();
        TestHost.Make<AnalyticsManager>();
        TestHost.Make<GlobalLocksManager>();
        TestHost.Make<LocksManager>();
        TestHost.Make<AdsInitialize>();
        // The cover is created inactive and handed to the Loader as its m_Root.
        m_Cover = Inactive("Cover");
        Scene<Loader>(l => Set(l, "m_Root", m_Cover));
        // The kid lock is built here and reached later through KidLock.Instance, so its return
        // value is not kept.
        KidLockPanel();
        Scene<JalreTroControl>(c =>
        {
            // The ad control gets its init component on its own object, banner and reward ad
            // objects, and three inactive UI objects; the lock tests check RewardAdUI being shown
            // after a BuyLocal command.
            Set(c, "alvitroInitad", c.gameObject.AddComponent<JalreTro.JalreTroInit>());
            Set(c, "alvitroBannerAd", new GameObject("Banner", typeof(JalreTro.AlvitroBannerAd)));
            Set(c, "alvitroRewardAd", new GameObject("Reward", typeof(JalreTro.AlvitroRewardAd)));
            c.RewardAdUI = Inactive("RewardAdUI");
            c.BannerAdUI = Inactive("BannerAdUI");
            c.NetworkErrorGo = Inactive("NetworkError");
        });
    }

    /// <summary>The SDK's account reply; only a test makes an area paid.</summary>
    static void Account(string paidAreas) => typeof(ValraDex.AlvitroHelper).GetMethod("OnAccountReply", BindingFlags.NonPublic | BindingFlags.Static)
        .Invoke(null, new object[] { "{\"premium\":false,\"areas\":[" + paidAreas + "]}" });

    /// <summary>
    /// The object is deactivated as soon as it is created.
    /// </summary>
    static GameObject Inactive(string name) { var g = new GameObject(name); g.SetActive(false); return g; }

    static GameObject Child(Transform parent, string name, params System.Type[] components)
    {
        // Child passes worldPositionStays false, so the new child keeps zero local coordinates
        // under its parent.
        var g = new GameObject(name, components);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>The kid lock under the GUI root: its camera beside it, keypad 1-9, texts and back buttons; one question, "7+5" = 12.</summary>
    static KidLock KidLockPanel()
    {
        // The kid lock's camera sits beside it under a common root, and the KidLock object stays
        // inactive until its buttons, texts, animation and fields are all in place.
        var root = new GameObject("KidLockRoot").transform;
        Child(root, "Camera", typeof(Camera));
        var kid = Child(root, "KidLock");
        kid.SetActive(false);
        var panel = Child(kid.transform, "Panel").transform;
        // Keys are named "1" to "9", which are the names Press and Key look up under Panel.
        for (int i = 1; i <= 9; i++) Child(panel, i.ToString(), typeof(Button));
        Child(panel, "QuestionText", typeof(Text));
        Child(panel, "AnswerText", typeof(Text));
        Child(panel, "BackgroundBack", typeof(Button));
        Child(panel, "Back", typeof(Button));
        var k = kid.AddComponent<KidLock>();
        var denied = kid.AddComponent<Animation>();
        // The 0.5 s "denied" clip is registered on the Animation by name; after a wrong answer,
        // the test expects the Animation to be playing.
        denied.clip = new AnimationClip("denied", 0.5f);
        denied.AddClip(denied.clip, "denied");
        // A single question, so every opening of the gate asks "7+5" and accepts only the keys 1
        // then 2.
        Set(k, "m_Questions", new[] { "7+5" });
        Set(k, "m_Answers", new[] { "12" });
        Set(k, "m_DeniedAnimation", denied);
        kid.SetActive(true);
        return k;
    }

    /// <summary>
    /// Press invokes the button's onClick directly, so it works without a camera or a touch.
    /// </summary>
    static void Press(string key) => KidLock.Instance.transform.Find("Panel/" + key).GetComponent<Button>().onClick.Invoke();

    /// <summary>An area lock as the floor holds it: the loader, its lock prefab (inactive until shown) and the SDK lock controller.</summary>
    static LockLoader Area(string key, params string[] others) => Area(key, null, others);

    static LockLoader Area(string key, LockTime time, params string[] others)
    {
        // The lock prefab is inactive with six children: Background, Dialog, Normal, NoBuy, a
        // Blocker body and a Capsule; the tests later expect the capsule radius to be 6 on a shown
        // lock and 0 on a paid one.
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

        var sdkLock = new GameObject("AlvitroLocks");
        Child(sdkLock.transform, "AlvitroLock");
        // The floor is inactive while the controller and loader fields are set, then activated;
        // the tests expect the loader to show its lock 2 seconds after that.
        var floor = new GameObject("Floor_" + key);
        floor.SetActive(false);
        var ctrl = floor.AddComponent<AlvitroFloorLockController>();
        ctrl.floorLocks = new[] { sdkLock };
        // Only these four keys are mapped to SDK area ids; any other key throws
        // KeyNotFoundException from the dictionary indexer.
        ctrl.alvitroIAPAreaID = new Dictionary<string, string> { ["unlock_all_floors"] = "E", ["mountain_island"] = "F", ["forest_island"] = "G", ["dragon_creator"] = "D" }[key];
        var loader = floor.AddComponent<LockLoader>();
        loader.alvitroFloorLockController = ctrl;
        Set(loader, "m_MainKey", key);
        Set(loader, "m_OtherKeys", new List<string>(others));
        Set(loader, "m_PrefabNoAds", prefab);
        // time may be null, and it is for every area except the forest one in the unlocks test.
        Set(loader, "m_LockTime", time);
        floor.SetActive(true);
        return loader;
    }

    /// <summary>
    /// Inactive children are included because the lock stays hidden until it is shown; the result
    /// is null when the loader built no lock, as in the AllFree case.
    /// </summary>
    static FloorLockType LockOf(LockLoader l) => l.GetComponentInChildren<FloorLockType>(true);

    /// <summary>
    /// Blocks is true exactly when the Blocker body's GetHash() collection is empty; the tests
    /// expect true for a locked area and false once it is unlocked.
    /// </summary>
    static bool Blocks(FloorLockType l) => l.transform.Find("Blocker").GetComponent<PhysicsBody>().GetHash().Count == 0;

    [Fact]
    public void J28_AreaLock_IsBuiltByItsLoader_AndStaysLockedWithoutAPurchase()
    {
        TestHost.Boot();
        Services();
        // The mountain loader lists unlock_all_floors as its other key.
        var loader = Area("mountain_island", "unlock_all_floors");
        EngineHost.Step();
        var floorLock = LockOf(loader);
        Assert.Contains(floorLock, LocksManager.Instance.GetLockTypes());
        Assert.False(floorLock.gameObject.activeSelf);
        // At 2.1 s the 2 s delay has passed by one tenth of a second.
        EngineHost.Run(2.1f);                                         // shown 2 s after the floor wakes
        Assert.True(floorLock.gameObject.activeSelf);
        Assert.True(floorLock.IsLocked());
        Assert.True(Blocks(floorLock));
        Assert.True(floorLock.transform.Find("Dialog").gameObject.activeSelf);
        Assert.Equal(6f, floorLock.GetComponentInChildren<PhysicsCapsule>().GetRadius());

        floorLock.OnCommand("BuyLocal");                              // the SDK's purchase area and the reward-ad offer
        // mountain_island maps to area F, and that is the area the SDK is told about.
        Assert.Contains("[AlvitroSDK] iapAreaSet F", m_Log);
        Assert.True(JalreTroControl.Instance.RewardAdUI.activeSelf);
        // Three more seconds pass with no purchase, and the lock is still shown and closed.
        EngineHost.Run(3f);
        Assert.True(floorLock.gameObject.activeSelf && floorLock.IsLocked());
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("mountain_island"));
    }

    static TextMesh Countdown(out LockTime time)
    {
        // The countdown is a TextMesh on an object that has a MeshRenderer, and it is handed to a
        // LockTime that the forest loader then holds.
        var text = new GameObject("Time", typeof(MeshRenderer)).AddComponent<TextMesh>();
        time = Scene<LockTime>(t => Set(t, "m_TextMesh", text));
        return text;
    }

    [Fact]
    public void J28_Unlocks_OpenTheirLocks_AreSaved_AndTimedOnesRunOut()
    {
        // Boot returns the data path, which is kept so that the restart further down can point at
        // the same saved data.
        string data = TestHost.Boot();
        Services();
        var floors = Area("unlock_all_floors");
        var mountain = Area("mountain_island", "unlock_all_floors");
        var countdown = Countdown(out var time);
        var forest = Area("forest_island", time);
        EngineHost.Run(2.1f);

        // One unlock of unlock_all_floors opens its own lock and the mountain's, because the
        // mountain lists it as an other key, and also removes the mountain's blocker and dialog.
        GlobalLocksManager.Instance.Unlock("unlock_all_floors");     // a purchase's receipt
        Assert.False(LockOf(floors).IsLocked());
        Assert.False(LockOf(mountain).IsLocked());                    // opened by its other key
        Assert.False(Blocks(LockOf(mountain)));
        Assert.False(LockOf(mountain).transform.Find("Dialog").gameObject.activeSelf);
        Assert.True(LockOf(forest).IsLocked());

        // 90 seconds show as "01:30"; the check comes after 0.1 s, so the time shown is still the
        // full value.
        GlobalLocksManager.Instance.Unlock("forest_island", 90);     // a rewarded ad's 90 s
        EngineHost.Run(0.1f);
        Assert.False(LockOf(forest).IsLocked());
        Assert.Equal("01:30", countdown.text);
        // The saved LocksJson keeps bought locks under PersistentLocks and timed ones under
        // m_TempLocks.
        Assert.Contains("\"PersistentLocks\":[\"unlock_all_floors\"]", PlayerPrefs.GetString("LocksJson"));
        Assert.Contains("\"m_TempLocks\":[\"forest_island\"]", PlayerPrefs.GetString("LocksJson"));

        // After Reset, the persistent data path is pointed back at the first run's folder before
        // the services read their saved data.
        EngineHost.Reset();                                           // a restart restores both
        Application.SetPersistentDataPath(data);
        Services();
        floors = Area("unlock_all_floors");
        forest = Area("forest_island");
        // The mountain is rebuilt without unlock_all_floors as an other key, so the restored
        // purchase does not open it.
        mountain = Area("mountain_island");
        EngineHost.Run(2.1f);
        Assert.False(LockOf(floors).IsLocked());
        Assert.False(LockOf(forest).IsLocked());

        // A timed unlock of 0 seconds opens the lock at once and closes it again within 0.1 s.
        GlobalLocksManager.Instance.Unlock("mountain_island", 0);    // a timed unlock that has run out
        Assert.False(LockOf(mountain).IsLocked());
        EngineHost.Run(0.1f);
        Assert.True(LockOf(mountain).IsLocked());
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("mountain_island"));
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("dragon_creator"));
    }

    [Fact]
    public void J28_WatchAds_PassesTheKidLock_AndNoAdUnlocksNothing()
    {
        TestHost.Boot();
        Services();
        var forest = LockOf(Area("forest_island"));
        EngineHost.Run(2.1f);
        var kid = KidLock.Instance;
        var dialog = forest.transform.Find("Dialog").gameObject;

        // WatchAds opens the kid lock and hides the area's dialog while the gate is up.
        forest.OnCommand("WatchAds");
        Assert.True(kid.IsOpened());
        Assert.False(dialog.activeSelf);
        // 13 is the wrong answer: the answer text is cleared and the denied animation plays.
        Press("1"); Press("3");                                       // wrong: cleared, denied
        Assert.True(kid.GetComponent<Animation>().isPlaying);
        Assert.Equal("", kid.transform.Find("Panel/AnswerText").GetComponent<Text>().text);
        // 12 closes the gate, and the ad request starts.
        Press("1"); Press("2");
        Assert.False(kid.IsOpened());
        // The log names a failed request for each provider, no show line appears, the lock is
        // still closed, the dialog is back, the cover is down and the locks manager is not busy.
        EngineHost.Run(6f);                                           // every provider answers: no ad
        Assert.Contains(m_Log, m => m.Contains("ADS_1_RequestFail_SuperAwesome"));
        Assert.Contains(m_Log, m => m.Contains("ADS_1_RequestFail_CrossPromo"));
        Assert.DoesNotContain(m_Log, m => m.Contains("_Show_"));
        Assert.True(forest.IsLocked());
        Assert.True(dialog.activeSelf);
        Assert.False(m_Cover.activeSelf);
        Assert.False(GlobalLocksManager.Instance.GetBusy());

        // On the second try the back button closes the gate without an answer, and the dialog and
        // lock remain.
        forest.OnCommand("WatchAds");                                 // the grown-up backs out
        Assert.True(kid.IsOpened());
        Press("Back");
        Assert.False(kid.IsOpened());
        Assert.True(forest.IsLocked() && dialog.activeSelf);
        Assert.False(GlobalLocksManager.Instance.GetBusy());
    }

    [Fact]
    public void J28_RewardAfterBuyLocal_HidesOnlyTheLockThatAskedForIt()
    {
        TestHost.Boot();
        Services();
        var mountain = LockOf(Area("mountain_island"));
        var forest = LockOf(Area("forest_island"));
        EngineHost.Run(2.1f);

        // Only the forest lock asked for a reward before the callback.
        forest.OnCommand("BuyLocal");
        // The reward callback is invoked directly through the SDK proxy's static delegate.
        JalreTro.AlvitroRewardAd.OnAuRewardVideoAdListenerProxy.rewardVideoCallback();   // a reward, as only a test can give
        EngineHost.Step();
        Assert.False(forest.gameObject.activeSelf);
        Assert.True(mountain.gameObject.activeSelf && mountain.IsLocked());
    }

    /// <summary>A store that has been paid: test code only. Its products hold receipts.</summary>
    class PaidProduct : Product
    {
        readonly bool m_Paid;
        /// <summary>
        /// Each product is priced at 1.99 EUR, and its receipt is "paid:" plus the id when paid,
        /// else null.
        /// </summary>
        public PaidProduct(string id, bool paid) : base(new ProductDefinition(id, ProductType.NonConsumable), new ProductMetadata("1.99", id, "", "EUR", 1.99m)) { m_Paid = paid; }
        public override string receipt => m_Paid ? "paid:" + definition.id : null;
    }
    class PaidPurchase : PurchaseEventArgs { public PaidPurchase(Product p) : base(p) { } }
    class PaidStore : IStoreController, IExtensionProvider
    {
        /// <summary>
        /// The store holds unlock_all_floors as paid and dragon_creator as unpaid; purchases and
        /// confirmations do nothing, and GetExtension returns the default, null.
        /// </summary>
        public ProductCollection products { get; } = new ProductCollection(new Product[] { new PaidProduct("unlock_all_floors", true), new PaidProduct("dragon_creator", false) });
        public void InitiatePurchase(Product product) { }
        public void InitiatePurchase(string productId) { }
        public void ConfirmPendingPurchase(Product product) { }
        public T GetExtension<T>() where T : IStoreExtension => default(T);
    }

    static PurchasingManager Purchaser()
    {
        // Module makes a prefab named after the module type, with both product keys, so the
        // Android and iOS purchasers differ only in their module type.
        GameObject Module<T>() where T : UnityPurchasingModule
        {
            var p = EngineHost.CreatePrefab(typeof(T).Name);
            Set(p.AddComponent<T>(), "m_AllPossibleKeys", new[] { "unlock_all_floors", "dragon_creator" });
            return p;
        }
        return Scene<PurchasingManager>(m => { Set(m, "m_AndroidPurchaser", Module<UnityPurchasingModule>()); Set(m, "m_IosPurchaser", Module<IosPurchasingModule>()); });
    }

    [Fact]
    public void J28_Purchases_AnswerUnpaid_AndOnlyAPaidReceiptUnlocks()
    {
        TestHost.Boot();
        // With services off the first Buy answers UnlockUnsucc right away, there is no price, and
        // the store is not initialized.
        Services(services: false);
        var results = new List<LockEffectType>();
        var shop = Purchaser();
        EngineHost.Step();
        shop.Buy("unlock_all_floors", results.Add);                    // no store without the services
        Assert.Equal(new[] { LockEffectType.UnlockUnsucc }, results);
        Assert.Equal("", shop.GetPrice("unlock_all_floors"));
        Assert.False(shop.IsInitialized());

        // The second boot runs as iPhone, so the iOS module is the one expected to be chosen.
        TestHost.Boot(RuntimePlatform.IPhonePlayer);
        Services(services: true);
        var floors = LockOf(Area("unlock_all_floors"));
        shop = Purchaser();
        EngineHost.Run(2.1f);
        var module = shop.GetModule();
        Assert.IsType<IosPurchasingModule>(module);
        Assert.True(shop.IsInitialized());
        results.Clear();
        // The store declines the first purchase one frame later, and the unknown id also fails,
        // which gives two UnlockUnsucc results.
        shop.Buy("unlock_all_floors", results.Add);                    // the store declines it a frame later
        EngineHost.Step();
        shop.Buy("no_such_product", results.Add);
        Assert.Equal(new[] { LockEffectType.UnlockUnsucc, LockEffectType.UnlockUnsucc }, results);
        Assert.True(floors.IsLocked());

        try
        {
            var paid = new PaidStore();
            // Handing the module the paid store opens the unlock_all_floors lock from its receipt
            // and makes its price "1.99 EUR".
            module.OnInitialized(paid, paid);                           // a store that holds the receipt
            Assert.False(floors.IsLocked());
            Assert.Equal("1.99 EUR", shop.GetPrice("unlock_all_floors"));
            results.Clear();
            shop.Buy("unlock_all_floors", results.Add);
            // The purchase event carries the store's paid product, and the Buy callback receives
            // UnlockSucc.
            module.ProcessPurchase(new PaidPurchase(paid.products.WithID("unlock_all_floors")));
            Assert.Equal(new[] { LockEffectType.UnlockSucc }, results);
        }
        finally { module.OnInitialized(null, null); }
    }

    static GameObject Ui(Transform parent, string path, params System.Type[] components)
    {
        var t = parent;
        // Each path segment reuses a child of that name if one exists, and otherwise makes one
        // with a RectTransform.
        foreach (var part in path.Split('/'))
            t = t.Find(part) ?? Child(t, part, typeof(RectTransform)).transform;
        // The components go only on the last object of the path.
        foreach (var c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    /// <summary>The intro screen that the parents' panel opens over: its music, fader and the SDK overlay.</summary>
    static Intro IntroScreen()
    {
        Scene<ValraDex.AlvitroGlobal>(g =>
        {
            // The global SDK object is tagged "alvitro" and gets a UI root canvas, an intro video
            // player, a raw image and a PurchaseAll button.
            g.tag = "alvitro";
            g.valraDexUIRoot = new GameObject("ValraDexUI", typeof(RectTransform), typeof(Canvas));
            g._mIntroPlayer = g.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
            g._mVideoRawImage = Ui(g.valraDexUIRoot.transform, "IntroVideo", typeof(RawImage)).GetComponent<RawImage>();
            g.PurchaseAll = Ui(g.valraDexUIRoot.transform, "PurchaseAll", typeof(Image), typeof(Button));
        });
        var cover = new GameObject("Cover");
        Scene<Fader>(f => { Set(f, "m_Fader", cover.transform); Set(f, "m_Logo", new GameObject[0]); });
        var canvas = new GameObject("IntroCanvas", typeof(RectTransform)).transform;
        // The intro is created with the canvas as its second argument, and the tests read Screen
        // through intro.transform.parent.
        var intro = Scene<Intro>(i =>
        {
            Set(i, "m_PlayButton", new GameObject("Play").AddComponent<Button>());
            Set(i, "m_Intro", Ui(canvas, "Screen"));
            Set(i, "m_Animator", new GameObject("IntroAnimator").AddComponent<Animator>());
            Set(i, "m_IntroAudio", Clip("intro", 30f));
        }, canvas);
        // The intro starts with its in-animation before the parents' panel opens over it.
        intro.Enable(GameStateAnimationValue.StartInAnimation);
        return intro;
    }

    static GrownUps ParentsPanel()
    {
        var root = new GameObject("GrownUps");
        // The panel root is inactive until all its buttons exist, so GrownUps wakes with them in
        // place.
        root.SetActive(false);
        Child(root.transform, "Camera", typeof(Camera));
        var content = "UI/Panel/Scroll View/SlideContent/";
        Ui(root.transform, "UI/Panel/Back", typeof(Button));
        foreach (var b in new[] { "Facebook/ButtonFacebook", "Instagram/ButtonInstagram", "Footer/Footer", "Settings/ButtonRestorePurchases" })
            Ui(root.transform, content + b, typeof(Button));
        // Only the music and camera toggles carry an Animator, whose IsOn flag the test reads.
        foreach (var b in new[] { "Settings/ButtonMusicToggle", "Settings/ButtonCameraToggle" })
            Ui(root.transform, content + b, typeof(Button), typeof(Animator));
        var panel = root.AddComponent<GrownUps>();
        root.SetActive(true);
        return panel;
    }

    /// <summary>
    /// Click paths start below UI/Panel and invoke the button's onClick directly.
    /// </summary>
    static void Click(GrownUps g, string path) => g.transform.Find("UI/Panel/" + path).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void J28_ParentsPanel_OpensAfterTheKidLock_TogglesSettings_AndCloses()
    {
        TestHost.Boot();
        Services();
        TestHost.Make<AdvancedTime>();
        TestHost.Make<RecordingManager>();
        var intro = IntroScreen();
        var panel = ParentsPanel();
        var icon = TestHost.Make<GrownUpsIcon>();
        EngineHost.Step();
        var slide = panel.transform.Find("UI/Panel").gameObject;
        const string settings = "Scroll View/SlideContent/Settings/";

        // Opening from the icon shows the kid lock first; the panel opens only after 12 is
        // entered.
        icon.OpenGrownUps();
        Assert.True(KidLock.Instance.IsOpened());
        Assert.False(panel.IsOpened());
        Press("1"); Press("2");
        Assert.True(panel.IsOpened() && slide.activeSelf);
        Assert.False(GuiElementsManager.Instance.GetVisualState("Dock"));      // the state's GUI hides
        // After 3.5 s the slide is expected at local zero and the intro's Screen hidden.
        EngineHost.Run(3.5f);
        Assert.Equal(Vector3.zero, slide.transform.localPosition);
        Assert.False(intro.transform.parent.Find("Screen").gameObject.activeSelf);
        Assert.Contains(m_Log, m => m.Contains("Grown_ups_reading_opened"));

        // Both toggles start on: one click each turns music and capturing off, and the music
        // toggle's IsOn becomes false. The footer button logs an OpenURL line.
        Click(panel, settings + "ButtonMusicToggle");
        Click(panel, settings + "ButtonCameraToggle");
        Click(panel, "Scroll View/SlideContent/Footer/Footer");
        Assert.False(SoundManager.Instance.IsMusicEnabled());
        Assert.False(RecordingManager.Instance.IsCapturingEnabled());
        Assert.False(panel.transform.Find("UI/Panel/" + settings + "ButtonMusicToggle").GetComponent<Animator>().GetBool("IsOn"));
        Assert.Contains("OpenURL: https://www.studio.example", m_Log);

        // Back closes the panel and shows the intro Screen again; 3.5 s later the slide is
        // inactive and the Dock visible.
        Click(panel, "Back");
        Assert.False(panel.IsOpened());
        Assert.True(intro.transform.parent.Find("Screen").gameObject.activeSelf);
        EngineHost.Run(3.5f);
        Assert.False(slide.activeSelf);
        Assert.True(GuiElementsManager.Instance.GetVisualState("Dock"));
    }

    [Fact]
    public void J28_PaidAreaHidesItsLock_AndAllFreeBuildsNone()
    {
        TestHost.Boot();
        Services();
        try
        {
            // The account reply names area F as paid; the finally block resets it even if an
            // assertion throws.
            Account("\"F\"");
            var mountain = Area("mountain_island");
            var forest = Area("forest_island");
            EngineHost.Run(2.1f);
            // The paid mountain keeps its lock hidden, with a capsule radius of 0 and the SDK lock
            // child off, while the unpaid forest is shown and locked.
            Assert.False(LockOf(mountain).gameObject.activeSelf);
            Assert.Equal(0f, LockOf(mountain).GetComponentInChildren<PhysicsCapsule>(true).GetRadius());
            Assert.False(mountain.alvitroFloorLockController.floorLocks[0].transform.GetChild(0).gameObject.activeSelf);
            Assert.True(LockOf(forest).gameObject.activeSelf && LockOf(forest).IsLocked());
            Assert.True(forest.alvitroFloorLockController.floorLocks[0].transform.GetChild(0).gameObject.activeSelf);
        }
        finally { Account(""); }

        // With AllFree set, the dragon_creator loader builds no lock, so LockOf finds none.
        App.Instance.AllFree = true;
        Assert.Null(LockOf(Area("dragon_creator")));
    }

    [Fact]
    public void J28_AlvitroLocks_StayShownUntilAreaDIsBought()
    {
        // Each pass boots anew: unpaid, the AlvitroLock child stays shown; paid with area D, it is
        // hidden after one frame.
        foreach (bool paid in new[] { false, true })
        {
            TestHost.Boot();
            Account(paid ? "\"D\"" : "");
            var root = new GameObject("Creator");
            var lockObject = Child(root.transform, "AlvitroLock");
            root.AddComponent<AlvitroLockController>().alvitroLocks = new List<GameObject>();
            EngineHost.Step();
            Assert.Equal(!paid, lockObject.activeSelf);
        }
        // The account is reset to nothing paid after the loop.
        Account("");
    }

    // ---- in the player's scenes (FlowScene) ----

    /// <summary>A finger tap on a UI object, at its screen point through its canvas's camera.</summary>
    static void Touch(GameObject ui) => FlowScene.Tap(ui.GetComponentInParent<Canvas>().worldCamera, ui.transform.position);

    /// <summary>
    /// Key finds a keypad key under Panel by its character, for touching through the canvas camera.
    /// </summary>
    static GameObject Key(char k) => KidLock.Instance.transform.Find("Panel/" + k).gameObject;

    [Fact]
    public void J28_Player_TheSdkIcon_GrownUpsIcon_KidLock_AndParentsPanel_AreReachedByTouch()
    {
        FlowScene.Boot();
        GameObject SdkIcon() => ValraDex.AlvitroGlobal._alvitroGlobal.valraDexUIRoot.transform.Find("AlvitroEnterIcon").gameObject;
        // The wait lasts until the intro state is running and the SDK icon is active.
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance != null && StateManager.Instance.GetState() is IntroState && SdkIcon().activeSelf));
        FlowScene.Tap(new Vector2(Screen.width - 80, 80));                     // where its config puts it: 120 px, 20 px in from the right bottom
        Assert.Contains(FlowScene.Log, l => l.EndsWith("[AlvitroSDK] call show"));

        // Everything from here on is reached by touch through each canvas's camera, not by
        // invoking buttons.
        Touch(GrownUpsIcon.Instance.gameObject);
        Assert.True(KidLock.Instance.IsOpened());
        // Half a second passes before the keys are touched.
        EngineHost.Run(0.5f);
        foreach (var k in "13") Touch(Key(k));                         // a wrong answer keeps the gate
        Assert.True(KidLock.Instance.IsOpened() && !GrownUps.Instance.IsOpened());
        foreach (var k in "12") Touch(Key(k));                         // 3 x 4
        Assert.True(GrownUps.Instance.IsOpened() && !KidLock.Instance.IsOpened());
        EngineHost.Run(1f);
        // The music toggle is touched on screen after a second, and music is expected off.
        Touch(GrownUps.Instance.transform.Find("UI/Panel/Scroll View/SlideContent/Settings/ButtonMusicToggle").gameObject);
        Assert.False(SoundManager.Instance.IsMusicEnabled());
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J28_Player_ValleysAreaLock_Holds_AndItsBuyButtonAnswersUnpaid()
    {
        FlowScene.Boot(false);
        // A temporary forest unlock running 60 s past now is saved before the world loads, and it
        // is expected to survive loading.
        PlayerPrefs.SetString("LocksJson", "{\"m_TempLocks\":[\"forest_island\"],\"m_TempLocksTime\":[" + (EpochTime.GetTime() + 60) + "]}");
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.True(GlobalLocksManager.Instance.IsTypeUnlocked("forest_island"));   // a rewarded unlock still running is kept
        ((GamePlayState)StateManager.Instance.GetState()).OnShip();   // by ship to Valley, locked on the map (area E)
        // The wait lasts until the map's ship state is running and its camera is using the user
        // drag mover.
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance.GetState() is MapStateShip && MapCameraControll.Instance != null
            && MapCameraControll.Instance.GetComponent<CameraMoverBase>() is MapCameraUserDragMover));
        // Island1 is tapped through the map camera at its world position.
        FlowScene.Tap(MapCameraControll.Instance.GetCamera(), MapStartComponent.Instance.transform.Find("Island1").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        EngineHost.Run(2.1f);                                          // the loader shows its lock 2 s after the floor wakes
        // The floor 1 lock is expected closed, with its blocker active and registered with
        // LocksManager.
        var floorLock = FloorsManager.Instance.GetFloorTransforms()[1].GetComponentInChildren<FloorLockType>();
        Assert.True(floorLock.IsLocked() && floorLock.transform.Find("Blocker").gameObject.activeInHierarchy);
        Assert.Contains(floorLock, LocksManager.Instance.GetLockTypes());

        // The Buy button sets SDK area E and shows the reward-ad offer; three seconds later the
        // lock is unchanged, nothing is unlocked and the store is initialized.
        FlowScene.Tap(CameraControll.Instance.GetCamera(), floorLock.transform.Find("Dialog/Normal/Buy").position);
        Assert.Contains(FlowScene.Log, l => l.EndsWith("[AlvitroSDK] iapAreaSet E"));
        Assert.True(JalreTroControl.Instance.RewardAdUI.activeSelf);   // the reward-ad offer instead of a purchase
        EngineHost.Run(3f);
        Assert.True(floorLock.IsLocked() && floorLock.gameObject.activeSelf);
        Assert.False(GlobalLocksManager.Instance.IsTypeUnlocked("unlock_all_floors"));
        Assert.True(PurchasingManager.Instance.IsInitialized());          // the store is up and holds no receipt

        // WatchAds opens the kid lock, and 12 passes it after half a second.
        FlowScene.Tap(CameraControll.Instance.GetCamera(), floorLock.transform.Find("Dialog/Normal/WatchAds").position);
        Assert.True(KidLock.Instance.IsOpened());                      // the grown-up's gate before the ads
        EngineHost.Run(0.5f);
        foreach (var k in "12") Touch(Key(k));
        // After six seconds the request has failed, the lock and its dialog remain, and nothing is
        // busy.
        EngineHost.Run(6f);                                            // every provider answers: no ad
        Assert.Contains(FlowScene.Log, l => l.Contains("ADS_1_RequestFail_CrossPromo"));
        Assert.True(floorLock.IsLocked() && floorLock.transform.Find("Dialog").gameObject.activeSelf);
        Assert.False(GlobalLocksManager.Instance.GetBusy());
        Assert.True(FlowScene.NoExceptions);
    }
}
