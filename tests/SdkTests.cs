// J01 (SDK calls through the native bridges) and J02 (AlvitroGlobal: intro video, preload, entry icons, purchase-all, log file).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using ValraDex;
using Xunit;

/// <summary>
/// Each test starts with TestHost.Boot, and the J02 tests go through Launch, which also clears the
/// static AlvitroHelper callbacks, so engine and SDK state from one test does not carry into the
/// next.
/// </summary>
public class SdkTests
{
    /// <summary>
    /// An empty MonoBehaviour that only gives the SDK calls an object to answer to; destroying its
    /// GameObject tests a receiver that is gone before its reply arrives.
    /// </summary>
    class Receiver : MonoBehaviour { }

    /// <summary>
    /// Subscribes to Application.logMessageReceived and returns the list the handler fills, so
    /// asserts see every message logged after this call; when errors is given, messages of type
    /// LogType.Exception are also copied into it.
    /// </summary>
    internal static List<string> Logs(List<string> errors = null)
    {
        var lines = new List<string>();
        Application.logMessageReceived += (m, s, t) =>
        {
            lines.Add(m);
            if (errors != null && t == LogType.Exception) errors.Add(m);
        };
        return lines;
    }

    /// <summary>
    /// Advances the engine n frames by calling EngineHost.Step n times; n of zero or less runs no
    /// frame.
    /// </summary>
    internal static void Steps(int n) { for (int i = 0; i < n; i++) EngineHost.Step(); }

    [Fact]
    public void J01_Alvitro_AndroidCallReachesNativeSdkAndReplyComesBack()
    {
        TestHost.Boot();
        var logs = Logs();
        string reply = null;
        Alvitro.Init(TestHost.Make<Receiver>(), s => reply = s);
        // A purchase-all log with type "1" must reach the native side as the JSON checked two
        // lines below.
        Alvitro.Log(new AlvitroPurchaseLog.alvitroPurchaseAllLog("1"));
        Assert.Contains("[AlvitroSDK] init", logs);
        Assert.Contains("[AlvitroSDK] log {\"purchase_type\":\"1\",\"log_type\":\"purchase\"}", logs);
        // No reply yet right after Init: the callback fires only once frames run, which Steps(2)
        // then provides.
        Assert.Null(reply);
        Steps(2);
        Assert.Equal("{\"code\":0,\"msg\":\"init success\"}", reply);
    }

    /// <summary>
    /// Each row gives a platform, whether it counts as native (Android and iPhone) and whether it
    /// is Android; Windows is neither.
    /// </summary>
    [Theory]
    [InlineData(RuntimePlatform.Android, true, true)]
    [InlineData(RuntimePlatform.IPhonePlayer, true, false)]
    [InlineData(RuntimePlatform.WindowsPlayer, false, false)]
    public void Alvitro_RoutesByPlatform(RuntimePlatform platform, bool native, bool android)
    {
        TestHost.Boot(platform);
        var logs = Logs();
        string login = null, channel = null, dropped = null;
        // Login and GetChannel get a null receiver, yet on the native rows the login callback is
        // still expected to fire.
        Alvitro.Login(null, s => login = s);
        Alvitro.GetChannel(null, s => channel = s);
        var gone = TestHost.Make<Receiver>();
        // The receiver is destroyed right after the call and before any frame runs, so dropped
        // must stay null on every platform.
        Alvitro.ParentalLock(gone, s => dropped = s);
        Object.DestroyImmediate(gone.gameObject);
        Alvitro.HideSplash();
        Alvitro.Log(null);
        Steps(2);
        // Traced for the Windows row: native and android are false, so login and channel stay
        // null, neither hideSplash nor "log []" is logged, and both unsupported-platform messages
        // appear.
        Assert.Equal(native, login != null && login.Contains("\"premium\":false"));
        Assert.Equal(android ? "official" : null, channel);
        Assert.Null(dropped);
        Assert.Equal(android, logs.Contains("[AlvitroSDK] hideSplash"));
        Assert.Equal(native, logs.Contains("[AlvitroSDK] log []"));
        Assert.Equal(!native, logs.Contains("Unsupported platform!"));
        Assert.Equal(!android, logs.Contains("alvitro GetChannel Unsupported platform!"));
    }

    // ---- J02: the overlay scene (build index 0) as the engine loads it, and the scenes after it ----

    static AlvitroGlobal s_Overlay;

    /// <summary>
    /// Builds the hierarchy the overlay scene holds: a root with a VideoPlayer that does not play
    /// on awake and an AudioSource, a canvas with an inactive intro RawImage and an inactive
    /// purchase button, and an AlvitroGlobal whose fields point at them. The component is kept in
    /// s_Overlay because the scene builder returns nothing Launch can read.
    /// </summary>
    static void BuildOverlay(string[] mainScenes, Sprite endSprite, float endSeconds, bool saveLog)
    {
        var root = new GameObject("AlvitroGlobal");
        // The tag lets SecondOverlay count overlay roots with FindGameObjectsWithTag.
        root.tag = "alvitro";
        var video = root.AddComponent<VideoPlayer>();
        video.playOnAwake = false;
        root.AddComponent<AudioSource>();
        var canvas = new GameObject("ValraDexUI", typeof(RectTransform), typeof(Canvas));
        canvas.transform.SetParent(root.transform, false);
        var raw = new GameObject("IntroVideo", typeof(RectTransform), typeof(RawImage));
        raw.transform.SetParent(canvas.transform, false);
        // The intro image and purchase button start inactive, so later activeSelf asserts show
        // what the overlay itself switched.
        raw.SetActive(false);
        var purchase = new GameObject("AlvitroPurchaseAll", typeof(RectTransform), typeof(Image), typeof(Button));
        purchase.transform.SetParent(canvas.transform, false);
        purchase.SetActive(false);
        var g = root.AddComponent<AlvitroGlobal>();
        g.valraDexUIRoot = canvas; g._mIntroPlayer = video; g.mainSceneNames = mainScenes; g.PurchaseAll = purchase;
        g.saveLog = saveLog; g._mVideoRawImage = raw.GetComponent<RawImage>(); g.endOpSprite = endSprite; g.endOpSecondsTime = endSeconds;
        s_Overlay = g;
    }

    /// <summary>Registers the overlay as build index 0, then "Main" and "Level", and loads index 0 as the player does at launch.</summary>
    static AlvitroGlobal Launch(string[] mainScenes, Sprite endSprite = null, float endSeconds = 0f, bool saveLog = false)
    {
        // Clears static callbacks that an earlier test's overlay may have set.
        AlvitroHelper.UserTypeCallBack = null;
        AlvitroHelper.AuthEvent = null;
        // Registering only stores builders; BuildOverlay runs when index 0 is loaded below.
        EngineHost.RegisterScene("AlvitroIntro", () => BuildOverlay(mainScenes, endSprite, endSeconds, saveLog), 0);
        EngineHost.RegisterScene("Main", () => new GameObject("MainMarker"), 1);
        EngineHost.RegisterScene("Level", () => new GameObject("LevelMarker"), 2);
        SceneManager.LoadScene(0);
        // After the load and one frame, s_Overlay holds the component built by this launch.
        EngineHost.Step();
        return s_Overlay;
    }

    /// <summary>Runs frames until just after the intro video (its length is read from the shipped MP4's header).</summary>
    static void PastIntro(AlvitroGlobal overlay, float extra = 0.3f) { EngineHost.Run((float)overlay._mIntroPlayer.length + extra); }

    [Fact]
    public void J02_AlvitroGlobal_PlaysIntroThenActivatesPreloadedScene()
    {
        TestHost.Boot();
        var errors = new List<string>();
        var logs = Logs(errors);
        var overlay = Launch(new[] { "Main" });
        bool ended = false;
        overlay._mIntroPlayer.loopPointReached += v => ended = true;
        // Three frames in, the splash must have been hidden exactly once.
        Steps(3);
        Assert.Single(logs.FindAll(l => l == "[AlvitroSDK] hideSplash"));
        Assert.True(overlay._mIntroPlayer.length > 1);
        // Runs to 0.3 s short of the video's end, with extra at -0.3: loopPointReached must not
        // have fired and Main must not exist yet. The following half second crosses the end, and
        // then Main is loaded and active.
        PastIntro(overlay, -0.3f);
        Assert.False(ended);
        Assert.Null(GameObject.Find("MainMarker"));
        EngineHost.Run(0.5f);
        Assert.True(ended);
        Assert.NotNull(GameObject.Find("MainMarker"));
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // Unity overloads == for its objects, so this checks the overlay component was not
        // destroyed when Main opened.
        Assert.True(overlay != null);
        Assert.Empty(errors);
    }

    [Fact]
    public void EndImage_StaysForItsTimeBeforeTheSceneOpens()
    {
        TestHost.Boot();
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        // The end sprite is set to last 1 s. At 0.5 s past the intro the scene is still closed and
        // only the end image shows; at 0.7 s more, 1.2 s past the end, Main has opened and the
        // image is hidden.
        var overlay = Launch(new[] { "Main" }, sprite, 1f);
        PastIntro(overlay, 0.5f);
        Assert.Null(GameObject.Find("MainMarker"));
        Assert.False(overlay._mVideoRawImage.gameObject.activeSelf);
        Assert.True(overlay.endOpImage.gameObject.activeInHierarchy);
        Assert.Same(sprite, overlay.endOpImage.sprite);
        EngineHost.Run(0.7f);
        Assert.NotNull(GameObject.Find("MainMarker"));
        Assert.False(overlay.endOpImage.gameObject.activeSelf);
    }

    [Fact]
    public void Icons_FollowMainScenes_ClickOpensSdkPage_PauseBringsThemBack()
    {
        TestHost.Boot();
        var errors = new List<string>();
        var logs = Logs(errors);
        var overlay = Launch(new[] { "Main" });
        PastIntro(overlay);
        // The entry icon is found by name under the UI root and must be active, because "Main" is
        // in mainScenes.
        var icon = overlay.valraDexUIRoot.transform.Find("AlvitroEnterIcon").gameObject;
        Assert.True(icon.activeSelf);
        Assert.Contains("[AlvitroSDK] login", logs);
        // Level is not in mainScenes, so loading it hides the icon; loading Main again shows it.
        SceneManager.LoadScene("Level");
        EngineHost.Step();
        Assert.False(icon.activeSelf);
        SceneManager.LoadScene("Main");
        EngineHost.Step();
        Assert.True(icon.activeSelf);

        // A click hides the icon, asks the SDK to show its page and stores 1 under
        // AlvitroShowSDKUI. Pausing brings the icon back and resets the key to 0, and the page is
        // requested only once.
        ExecuteEvents.Click(icon);
        Assert.False(icon.activeSelf);
        Assert.Contains("[AlvitroSDK] call show", logs);
        Assert.Equal(1, PlayerPrefs.GetInt("AlvitroShowSDKUI"));
        EngineHost.Pause(true);
        Assert.True(icon.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("AlvitroShowSDKUI"));
        Assert.Single(logs.FindAll(l => l == "[AlvitroSDK] call show"));
        Assert.Empty(errors);
    }

    [Fact]
    public void SecondOverlay_DestroysItselfAndLeavesTheFirstInCharge()
    {
        TestHost.Boot();
        var errors = new List<string>();
        Logs(errors);
        var first = Launch(new[] { "Main" });
        PastIntro(first);
        // An additive load builds a second AlvitroGlobal. After two frames only one tagged root is
        // left, and the static instance is still the first.
        SceneManager.LoadScene("AlvitroIntro", LoadSceneMode.Additive);
        Steps(2);
        Assert.Single(GameObject.FindGameObjectsWithTag("alvitro"));
        Assert.Same(first, AlvitroGlobal._alvitroGlobal);
        var icon = first.valraDexUIRoot.transform.Find("AlvitroEnterIcon").gameObject;
        // ShowSDKUI is static and must act on the first overlay's icon.
        AlvitroGlobal.ShowSDKUI(false);
        Assert.False(icon.activeSelf);
        AlvitroGlobal.ShowSDKUI(true);
        Assert.True(icon.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void PurchaseAll_ClickLogsAndAsksForPurchase_WhichStaysUnpaid()
    {
        TestHost.Boot();
        var free = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        // The sprites are registered under these resource paths so the test can tell which one the
        // button shows; after the intro the user type is 1 and the "free" sprite is in place.
        Resources.Register("AlvitroPurchaseAll/free", free);
        Resources.Register("AlvitroPurchaseAll/buy", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));
        var logs = Logs();
        var overlay = Launch(new[] { "Main" });
        PastIntro(overlay);
        Assert.Equal(1, AlvitroHelper.UserType);
        Assert.Same(free, overlay.PurchaseAll.GetComponent<Image>().sprite);
        // The button starts inactive, so it is shown before the click.
        AlvitroGlobal.ShowPurchaseAll(true);
        ExecuteEvents.Click(overlay.PurchaseAll);
        // The click logs purchase_type 0 and asks for auth type 1. Two frames later the reply
        // refuses the purchase, so neither premium check turns true and the button stays visible.
        Assert.Contains("[AlvitroSDK] log {\"purchase_type\":\"0\",\"log_type\":\"purchase\"}", logs);
        Assert.Contains("[AlvitroSDK] auth type 1", logs);
        Steps(2);
        Assert.Contains(logs, l => l.Contains("purchase refused"));
        Assert.False(AlvitroHelper.IsPremiumAccount);
        Assert.False(AlvitroHelper.GetInnerIAPPremiumAccount("E"));
        Assert.True(overlay.PurchaseAll.activeSelf);
    }

    [Fact]
    public void SaveLog_StartsAFreshOutLogAndAppendsEachLine()
    {
        // Boot returns the data folder where outLog.txt is written; seeding the file with an
        // earlier session's text checks that the overlay replaces it instead of appending.
        string data = TestHost.Boot();
        string path = Path.Combine(data, "outLog.txt");
        File.WriteAllText(path, "last session\n");
        Launch(new[] { "Main" }, saveLog: true);
        Debug.Log("first line");
        Debug.LogWarning("second line");
        string text = File.ReadAllText(path);
        Assert.DoesNotContain("last session", text);
        // Carriage returns are stripped so the check holds for both \n and \r\n line ends; each
        // logged line must appear with the "ValraDex: " prefix.
        Assert.Contains("ValraDex: first line\n", text.Replace("\r", ""));
        Assert.Contains("ValraDex: second line\n", text.Replace("\r", ""));
    }
}
