// Jobs J33 (gift calendar), J34 (recording button, capture, preview and save windows), J35 (vibration),
// J36 (auto-destroy cap per floor, optimisation managers, frame rate) and J37 (in-game validity checks).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit tests that drive the game through the FlowScene, TestWorld, TestHost and EngineHost
/// helpers and then check the scene, private fields read by name, and the Unity log. The static Log
/// is shared by every test, so each test resets it through Listen, either directly or through Boot
/// or VibrationScene, before the steps it checks.
/// </summary>
public class HousekeepingTests
{
    /// <summary>
    /// Holds every Unity log message as "LogType: message". Listen clears it, so a test's
    /// assertions only see what was logged after its last Listen call.
    /// </summary>
    static readonly List<string> Log = new List<string>();
    /// <summary>
    /// The log type goes first so that Exceptions and the J37 warning filter can match it with
    /// StartsWith. The stack trace argument is dropped.
    /// </summary>
    static void OnLog(string m, string s, LogType t) { Log.Add(t + ": " + m); }
    /// <summary>
    /// Removing the handler before adding it keeps exactly one subscription, even when one test
    /// calls Listen twice (as J35 does through VibrationScene), so no message is recorded twice.
    /// </summary>
    static void Listen() { Log.Clear(); Application.logMessageReceived -= OnLog; Application.logMessageReceived += OnLog; }
    /// <summary>
    /// Matches only entries whose log type is Exception, because OnLog puts the type name first;
    /// errors and warnings are not included.
    /// </summary>
    static IEnumerable<string> Exceptions => Log.Where(l => l.StartsWith("Exception"));

    static GameObject Obj(string name, Transform parent = null, params Type[] components) => FlowScene.Obj(name, parent, false, components);
    static T Add<T>(GameObject go, params object[] fields) where T : Component => FlowScene.Add<T>(go, fields);
    static T Get<T>(object target, string name) => TestHost.Get<T>(target, name);
    /// <summary>
    /// Encodes the local date offset by the given number of days as year * 10000 + month * 100 +
    /// day; for month 3, day 7 that adds 307 to the year times 10000. It reads the machine clock,
    /// so calendar ranges and boxes are always relative to the day the test runs.
    /// </summary>
    static int Day(int offset) { var d = DateTime.Now.AddDays(offset); return d.Year * 10000 + d.Month * 100 + d.Day; }

    static Animation Clips(Animation a, float length, params string[] names)
    {
        // Each name gets its own clip of the same length, stored under that name, so a later Play
        // with the name finds it.
        foreach (var n in names) a.AddClip(new AnimationClip(n, length), n);
        // The default clip is the first name given, "0" for the calendar boxes.
        a.clip = a.GetClip(names[0]);
        // Nothing plays until the code under test starts a clip, so the J33 check that exactly one
        // box is playing reflects only the game's own choice.
        a.playAutomatically = false;
        return a;
    }

    /// <summary>Boots the game (intro or straight into the default world); `setup` gets the data folder to register art
    /// and write saves in, and `main` runs as the Main scene loads, adding what its scene file holds besides FlowScene's
    /// objects.</summary>
    static void Boot(bool intro, Action main = null, Action<string> setup = null)
    {
        // FlowScene.Boot returns the data folder that `setup` receives, where WriteSave puts its
        // files.
        string dir = FlowScene.Boot(intro);
        // Listen runs after the boot call, so anything logged before this point is cleared from
        // Log.
        Listen();
        // `setup` runs before any engine step below, so registered prefabs and written saves
        // already exist when the game starts reading them.
        setup?.Invoke(dir);
        // Subscribed for this boot and not removed here. It filters on the scene name so that only
        // the Main scene gets the extra objects.
        SceneManager.sceneLoaded += (s, m) => { if (s.name == "Main") main?.Invoke(); };
        // With `intro`, this waits until the state manager reports IntroState; otherwise it waits
        // until FlowScene reports the player is in a world.
        Assert.True(FlowScene.StepUntil(() => intro ? StateManager.Instance != null && StateManager.Instance.GetState() is IntroState : FlowScene.InWorld()));
    }

    // ---------------- J33 gift calendar ----------------

    /// <summary>The Main scene's calendar loader with its box looks, and the Gui slot the calendar goes in.</summary>
    static void CalendarMain()
    {
        // Every look array holds a single entry, which is enough for any box to pick a sprite and
        // a colour.
        var data = ScriptableObject.CreateInstance<CalendarData>();
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        // A chained assignment puts the same one-sprite array into all three fields.
        data.m_BoxPatern = data.m_CoverPaterns = data.m_Expression = new[] { sprite };
        data.m_MainColor = data.m_SecColor = data.m_RuColor = new[] { Color.blue };
        // The loader sits under the App object, and the data is handed to it through its m_Data
        // field.
        Add<CalendarLoader>(Obj("CalendarLoader", GameObject.Find("App").transform), "m_Data", data);
        // The empty "Calendar" slot under the Gui. The calendar prefab is built as its child,
        // which is why the tests look up "Calendar/Calendar_Prefab".
        FlowScene.Obj("Calendar", GlobalDestinationManager.Instance.m_Gui, true);
    }

    /// <summary>The calendar art (Resources LargeDataPrefabs/Calendar_Prefab): a window with its backdrop and one box per
    /// (mark name, day) going to Pandora, in a row above the window's middle, each with its clickable image and button.</summary>
    static void CalendarPrefab(params (string mark, int day)[] boxes)
    {
        // Root of the registered prefab. The Calendar and its animation handler are added to it
        // after all boxes exist.
        var root = FlowScene.Prefab("Calendar_Prefab", typeof(RectTransform));
        var window = FlowScene.Obj("Window", root.transform, true, typeof(Image));
        ((RectTransform)window.transform).sizeDelta = new Vector2(1800, 900);
        // Collects each box's animation in box order, and this list becomes the handler's
        // m_BoxList.
        var animations = new List<CalendarItemAnimation>();
        foreach (var b in boxes)
        {
            var box = Obj(b.mark, window.transform);
            // Boxes go in a row at x = 300 * index - 600, y = 300. With four boxes that gives x =
            // -600, -300, 0 and 300.
            box.transform.localPosition = new Vector3(300 * animations.Count - 600, 300, 0);
            var anim = Obj("Animated", box.transform);
            // Each box's animated child gets four 3-second clips named "0" to "3".
            animations.Add(Add<CalendarItemAnimation>(anim, "m_Animation", Clips(anim.AddComponent<Animation>(), 3f, "0", "1", "2", "3")));
            // All boxes lead to world Pandora, floor 1. The four colours let the tests tell states
            // apart: gray for the unpacked box's m_Down, red for today's day text, white for other
            // days.
            Add<CalendarItem>(box, "m_MarkName", b.mark, "m_Day", b.day, "m_Project", "Pandora", "m_Floor", 1, "m_Side", 2f,
                "m_AnimationTransform", anim.transform, "m_UnpackedTransform", Obj("Unpacked", box.transform).transform,
                "m_Down", Obj("Down", box.transform, typeof(SpriteRenderer)).transform, "m_TopOverdraw", Obj("Top", box.transform, typeof(SpriteRenderer)).transform,
                "m_Gui", FlowScene.Obj("Gui", box.transform, true, typeof(Image), typeof(Button)).transform, "m_DayText", Obj("Day", box.transform).AddComponent<TextMesh>(),
                "m_Color", Color.green, "m_UnpackedColor", Color.gray, "m_NormalDayColor", Color.white, "m_CurrientDayColor", Color.red);
        }
        // The handler gets the same CalendarItemAnimation objects created above, so the tests can
        // look up the playing one through m_CurrentAnimating.
        Add<CalendarItemAnimationHandler>(root, "m_BoxList", animations);
        // The hidden position has y = -2000; J33 checks this value to confirm the calendar starts
        // closed.
        Add<Calendar>(root, "m_WindowTransform", window.transform, "m_HiddenPos", new Vector3(0, -2000, 0), "m_VisiblePos", Vector3.zero);
        // Registered under the Resources path the calendar loader is expected to read.
        Resources.Register("LargeDataPrefabs/Calendar_Prefab", root);
    }

    static void WriteSave(string dir, string key, params string[] ids)
    {
        // Each id becomes {"Id":"…"}, and the ids are inserted as they are, so they must not
        // contain quotes or backslashes.
        string objects = string.Join(",", ids.Select(i => "{\"Id\":\"" + i + "\"}"));
        // Writes "keychain-<key>.dat" in the data folder. For example, key "Save_Valley" with id
        // "A%1_1" writes {"Version":"2","DynamicObjects":[{"Id":"A%1_1"}]}.
        File.WriteAllText(Path.Combine(dir, "keychain-" + key + ".dat"), "{\"Version\":\"2\",\"DynamicObjects\":[" + objects + "]}");
    }

    /// <summary>
    /// Single throws if no box, or more than one box, carries the mark, so every test's marks must
    /// be distinct.
    /// </summary>
    static CalendarItem Box(string mark) => GameObject.FindObjectsOfType<CalendarItem>().Single(i => i.GetMarkName() == mark);
    /// <summary>
    /// Reads the object's own activeSelf flag, not whether it is active in the hierarchy.
    /// </summary>
    static bool Shown(CalendarItem i, string field) => Get<Transform>(i, field).gameObject.activeSelf;

    /// <summary>
    /// Four boxes: two days ago, yesterday (opened in the save), today and tomorrow. The test
    /// checks how each box is drawn, that only one openable box animates, and that clicking today's
    /// box leaves the calendar and loads its world and floor.
    /// </summary>
    [Fact]
    public void J33_Calendar_OpensOnTheIntro_MarksPastTodayAndUnpackedBoxes_AndABoxFadesIntoItsWorld()
    {
        Boot(true, CalendarMain, setup: dir =>
        {
            // The days run from two days ago to tomorrow, so the boxes cover past, today and
            // future.
            CalendarPrefab(("GiftOld", Day(-2)), ("GiftOpened", Day(-1)), ("GiftToday", Day(0)), ("GiftLater", Day(1)));
            // The save holds an object whose id starts with the GiftOpened mark, and the test
            // expects that box to show as unpacked.
            WriteSave(dir, "Save_Valley", "GiftOpened%1600000000_3");
        });
        var calendar = GlobalDestinationManager.Instance.m_Gui.Find("Calendar/Calendar_Prefab").GetComponent<Calendar>();
        Assert.False(calendar.IsDialogOpened());
        // Neither the loader nor the window is open at boot; the window is still at the hidden y
        // of -2000.
        Assert.True(CalendarLoader.Instance.IsOpened() == false && Get<Transform>(calendar, "m_WindowTransform").localPosition.y == -2000);

        CalendarItem opened = Box("GiftOpened"), today = Box("GiftToday"), later = Box("GiftLater"), old = Box("GiftOld");
        // The opened box shows its unpacked child, hides its animated child, and its click image
        // is turned off.
        Assert.True(Shown(opened, "m_UnpackedTransform") && !Shown(opened, "m_AnimationTransform") && !Get<Transform>(opened, "m_Gui").GetComponent<Image>().enabled);
        Assert.Equal(Color.gray, Get<Transform>(opened, "m_Down").GetComponent<SpriteRenderer>().color);
        // A past box and today's box are both still openable: packed, animated, not covered by the
        // top overdraw, and clickable.
        foreach (var open in new[] { old, today })
            Assert.True(!Shown(open, "m_UnpackedTransform") && Shown(open, "m_AnimationTransform") && !Shown(open, "m_TopOverdraw")
                && Get<Transform>(open, "m_Gui").GetComponent<Image>().enabled);
        // Tomorrow's box is covered by the top overdraw and can't be clicked.
        Assert.True(Shown(later, "m_TopOverdraw") && !Get<Transform>(later, "m_Gui").GetComponent<Image>().enabled);
        Assert.Equal(Color.red, Get<TextMesh>(today, "m_DayText").color);
        Assert.Equal(Color.white, Get<TextMesh>(old, "m_DayText").color);
        // Half a second lets the handler start an animation; the openable boxes are the only ones
        // allowed to be playing.
        EngineHost.Run(0.5f);
        var playing = GameObject.FindObjectsOfType<CalendarItemAnimation>().Where(a => a.IsPlaying()).ToList();
        Assert.Single(playing);
        Assert.Contains(playing[0].transform.parent.name, new[] { "GiftOld", "GiftToday" });

        // Opening the calendar marks the loader as open and hides the Dock.
        calendar.OnButton();
        Assert.True(CalendarLoader.Instance.IsOpened());
        Assert.False(GuiElementsManager.Instance.GetVisualState("Dock"));
        // Clicking today's box must close the dialog at once, before the world finishes loading.
        today.OnClick();
        Assert.False(calendar.IsDialogOpened());
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Equal("Pandora", World.Instance.GetWorld());
        // The world and floor come from the box's m_Project and m_Floor fields: Pandora and 1.
        Assert.Equal(1, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void J33_ATouchOnABoxWithItsImageOff_DoesNothing_OnAnOpenableBox_FadesIntoItsWorld()
    {
        Boot(true, CalendarMain, setup: dir => CalendarPrefab(("GiftToday", Day(0)), ("GiftLater", Day(1))));
        // Each box's button calls its OnClick, as the prefab wires it.
        foreach (var box in GameObject.FindObjectsOfType<CalendarItem>()) Get<Transform>(box, "m_Gui").GetComponent<Button>().onClick.AddListener(box.OnClick);
        GameObject.FindObjectOfType<Calendar>().OnButton();
        var cam = GlobalDestinationManager.Instance.m_GuiCamera;
        // Tomorrow's box has its image turned off, so the tap must not reach its button. A second
        // later the calendar is still open and no world has loaded.
        FlowScene.Tap(cam, Get<Transform>(Box("GiftLater"), "m_Gui").position);
        EngineHost.Run(1f);
        Assert.True(CalendarLoader.Instance.IsOpened() && !FlowScene.InWorld());
        // The same kind of tap on today's box goes through the button listener and leads into a
        // world.
        FlowScene.Tap(cam, Get<Transform>(Box("GiftToday"), "m_Gui").position);
        Assert.True(FlowScene.StepUntil(FlowScene.InWorld));
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J33_BoxAnimations_GoOn_WhenABoxIsUnpacked_AndTheListShrinks(bool thePlayingOne)
    {
        // Keeps the data folder from `setup` so the save can be written later, once the playing
        // box is known.
        string saves = null;
        Boot(true, CalendarMain, setup: dir => { saves = dir; CalendarPrefab(("A", Day(-3)), ("B", Day(-2)), ("C", Day(-1))); });
        var calendar = GameObject.FindObjectOfType<Calendar>();
        var handler = calendar.GetComponent<CalendarItemAnimationHandler>();
        // Waits, up to the given step limit, until the handler's m_Index reaches 2, meaning it has
        // advanced to the third box.
        Assert.True(FlowScene.StepUntil(() => Get<int>(handler, "m_Index") == 2, 1000));
        var playing = Get<CalendarItemAnimation>(handler, "m_CurrentAnimating").transform.parent.name;
        // With `thePlayingOne`, the box being animated right now is marked unpacked; otherwise
        // another box is. The "%1_1" suffix follows the same id form as the other saves.
        WriteSave(saves, "Save_Valley", (thePlayingOne ? playing : new[] { "A", "B", "C" }.First(n => n != playing)) + "%1_1");
        // The save is written after boot, so the expectation below relies on opening the calendar
        // reading it again.
        calendar.OnButton();
        EngineHost.Run(6f);
        Assert.Empty(Exceptions);
        // The unpacked box's animation is gone, so two remain out of three.
        Assert.Equal(2, GameObject.FindObjectsOfType<CalendarItemAnimation>().Length);
        // Whichever box was removed, the handler must go on and play one of the remaining two.
        Assert.True(FlowScene.StepUntil(() => GameObject.FindObjectsOfType<CalendarItemAnimation>().Any(a => a.IsPlaying()), 5));
    }

    /// <summary>
    /// Row two: the first range, -5 to 5, holds today and the second, 1 to 5, does not, so "First"
    /// is built.
    /// </summary>
    [Theory]
    [InlineData(-5, -1, 0, 5, "Second")]   // overlapping ranges: the last match wins
    [InlineData(-5, 5, 1, 5, "First")]
    [InlineData(-5, -1, 1, 5, null)]       // none covers today: nothing is built, a later call tries again
    public void J33_LoadCalendar_BuildsThePrefabOfTheRangeHoldingToday_OnceUntilDestroyed(int from1, int to1, int from2, int to2, string built)
    {
        Boot(true, CalendarMain, setup: dir =>
        {
            // Two plain prefabs, named First and Second, that a calendar entry can point at.
            foreach (var n in new[] { "First", "Second" }) Resources.Register("LargeDataPrefabs/" + n, FlowScene.Prefab(n, typeof(RectTransform)));
            // The by-date table: each calendar entry has From and To as yyyymmdd integers from
            // Day, plus a prefab name. Objects is empty.
            Resources.Register("Save/Additionals/AdditionalsByDate", new TextAsset("{\"Calendars\":[{\"From\":" + Day(from1) + ",\"To\":" + Day(to1) +
                ",\"Prefab\":\"First\"},{\"From\":" + Day(from2) + ",\"To\":" + Day(to2) + ",\"Prefab\":\"Second\"}],\"Objects\":[]}"));
        });
        var slot = GlobalDestinationManager.Instance.m_Gui.Find("Calendar");
        // Boot has already built the matching prefab, or built nothing when no range holds today.
        Assert.Equal(built == null ? 0 : 1, slot.childCount);
        CalendarLoader.Instance.LoadCalendar();
        // A second LoadCalendar while one exists must not add another child.
        Assert.Equal(built == null ? 0 : 1, slot.childCount);
        if (built == null) return;
        var first = slot.GetChild(0);
        Assert.Equal(built, first.name);
        // Destroying removes the built child from the slot.
        CalendarLoader.Instance.DestroyCalendar();
        Assert.Equal(0, slot.childCount);
        CalendarLoader.Instance.LoadCalendar();
        Assert.Equal(built, slot.GetChild(0).name);
        // Loading again builds a new instance, not the old one.
        Assert.NotSame(first, slot.GetChild(0));
    }

    // A world unloads the GUI prefabs, the calendar with them: the map builds it again.
    [Fact]
    public void J33_TheCalendar_IsBackOnTheMap_AfterAWorld()
    {
        // Enters a level through the FlowTests helper and then goes back to the map.
        FlowTests.EnterLevel();
        FlowScene.Back();
        Assert.True(FlowScene.StepUntil(() => StateManager.Instance.GetState() is MapStateFromGameplay));
        // The map must hold a calendar under the Gui slot again.
        Assert.NotNull(GlobalDestinationManager.Instance.m_Gui.Find("Calendar/Calendar_Prefab"));
    }

    // ---------------- J34 recording ----------------

    static Camera WorldCam => CameraControll.Instance.GetCamera();

    /// <summary>Main's recording manager with a capture limit, and the physics buttons registry; the GUI recording button
    /// in the Gui when `gui`.</summary>
    static void RecordingMain(float limit, bool gui = false)
    {
        // Adds the physics buttons registry to App, which the in-world record button relies on.
        GameObject.Find("App").AddComponent<PhysicsButtons>();
        // The capture limit in seconds. The progress checks divide elapsed time by it: 2.5 s of
        // 60, or 1.5 s of 3.
        FlowScene.Set(RecordingManager.Instance, "m_MaxRecordingTime", limit);
        if (!gui) return;
        // The GUI button is built inactive, and its component is added before activation. Unity
        // runs Awake only once the object is activated, so RecordingButtonGUI wakes with its
        // Button/Recording/Text and Progress children already in place.
        var b = FlowScene.Obj("RecordingGUI", GlobalDestinationManager.Instance.m_Gui, true);
        b.SetActive(false);
        var rec = FlowScene.Obj("Recording", FlowScene.Obj("Button", b.transform, true).transform, true);
        FlowScene.Obj("Text", rec.transform, true, typeof(Text));
        FlowScene.Obj("Progress", rec.transform, true, typeof(Image));
        b.AddComponent<RecordingButtonGUI>();
        b.SetActive(true);
    }

    /// <summary>Into the world (the player's, with its recording button under the camera's buttons).</summary>
    static Transform BootRecording(float limit = 60f, bool gui = false, Action<string> setup = null, bool intro = false)
    {
        Boot(intro, () => RecordingMain(limit, gui), setup);
        // The world's RecordButton under the camera's buttons parent. There is no such button on
        // the intro, so null is returned there.
        return intro ? null : CameraControll.Instance.GetButtonsParent().Find("RecordButton");
    }

    /// <summary>
    /// One touch: a Began step, `frames` Stationary steps, then an Ended step, so the touch spans
    /// frames + 2 engine steps at the same screen point.
    /// </summary>
    static void Press(Transform t, int frames)
    {
        Vector2 p = WorldCam.WorldToScreenPoint(t.position);
        Input.SetTouch(0, p, TouchPhase.Began); EngineHost.Step();
        for (int i = 0; i < frames; i++) { Input.SetTouch(0, p, TouchPhase.Stationary); EngineHost.Step(); }
        Input.SetTouch(0, p, TouchPhase.Ended); EngineHost.Step();
    }

    /// <summary>
    /// Checks the child's own activeSelf flag, found by a path relative to `t`.
    /// </summary>
    static bool Active(Transform t, string path) => t.Find(path).gameObject.activeSelf;
    /// <summary>
    /// Reads the hold progress from the "_Fill" float on the Idle/Fill material.
    /// </summary>
    static float Fill(Transform button) => button.Find("Idle/Fill").GetComponent<MeshRenderer>().material.GetFloat("_Fill");

    [Fact]
    public void J34_HoldToRecord_CountsDown_Captures_ThenTheStopTapOpensThePreview_ThatSavesAndCloses()
    {
        var button = BootRecording();
        var buttons = button.parent;
        Assert.True(Active(button, "Idle") && !Active(button, "Recording"));
        // The touch is driven by hand instead of through Press, because the test must check the
        // fill and the countdown while the finger is still down.
        Vector2 p = WorldCam.WorldToScreenPoint(button.position);
        Input.SetTouch(0, p, TouchPhase.Began); EngineHost.Step();
        for (int i = 0; i < 30; i++) { Input.SetTouch(0, p, TouchPhase.Stationary); EngineHost.Step(); }
        // After 31 steps of holding, the fill is about halfway.
        Assert.InRange(Fill(button), 0.4f, 0.6f);
        // Holding longer brings up the countdown next to the buttons, but capture has not started
        // yet.
        Assert.True(FlowScene.StepUntil(() => buttons.Find("Countdown(Clone)") != null, 60));
        Assert.False(RecordingManager.Instance.IsCapturing());
        // Capture starts only once the countdown ends, and the countdown object is gone by then.
        Assert.True(FlowScene.StepUntil(() => RecordingManager.Instance.IsCapturing(), 200));     // the 3 s countdown
        Assert.Null(buttons.Find("Countdown(Clone)"));
        // Lifting the finger after capture has started doesn't stop it. The recorder's last call
        // is still StartRecording and the button shows its Recording face.
        Input.SetTouch(0, p, TouchPhase.Ended); EngineHost.Step();
        Assert.Equal("StartRecording()", ScreenRecorder.LastCall);
        Assert.True(!Active(button, "Idle") && Active(button, "Recording"));

        EngineHost.Run(2.5f);
        // After 2.5 s the text shows whole seconds, so "00:02". The progress is elapsed time over
        // the 60 s limit, about 2.5 / 60.
        Assert.Equal("00:02", button.Find("Recording/Text").GetComponent<TextMesh>().text);
        Assert.InRange(button.Find("Recording/Progress").GetComponent<MeshRenderer>().material.GetFloat("_Fill"), 2.4f / 60, 2.6f / 60);
        // A short tap on the recording button stops the capture and brings back the idle face.
        Press(button, 2);
        Assert.False(RecordingManager.Instance.IsCapturing());
        Assert.True(Active(button, "Idle"));
        Assert.True(FlowScene.StepUntil(() => buttons.GetComponentInChildren<RecordingWindow>() != null, 40));
        var window = buttons.GetComponentInChildren<RecordingWindow>();
        var picture = window.transform.Find("ScreenShot").GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal(Screen.width, picture.width);
        // The frame's height is 2 and its width is 2 times the screen aspect; a 1920 by 1080
        // screen would give about 3.56 by 2.
        Assert.Equal(new Vector2(2f * Screen.width / Screen.height, 2), window.transform.Find("Frame").GetComponent<SpriteRenderer>().size);
        // The Dock stays hidden while the preview window is open.
        Assert.False(GuiElementsManager.Instance.GetVisualState("Dock"));

        // Tapping the screenshot asks the recorder for a preview.
        Press(window.transform.Find("ScreenShot"), 2);
        Assert.Equal("Preview()", ScreenRecorder.LastCall);
        Press(window.transform.Find("Save"), 2);
        Assert.Equal("Save()", ScreenRecorder.LastCall);
        // Saving swaps the Save button for the Saved marker.
        Assert.True(Active(window.transform, "Saved") && !Active(window.transform, "Save"));
        Press(window.transform.Find("Close"), 2);
        // Closing destroys the window, discards the recording, leaves no preview, and shows the
        // Dock again.
        Assert.True(window == null);
        Assert.Equal("Discard()", ScreenRecorder.LastCall);
        Assert.False(RecordingManager.Instance.IsPreviewAvailable());
        Assert.True(GuiElementsManager.Instance.GetVisualState("Dock"));
        EngineHost.Run(1f);
        // A second later no new window has appeared.
        Assert.Null(buttons.GetComponentInChildren<RecordingWindow>());
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("limit", false)]
    [InlineData("pause", false)]
    [InlineData("focus", true)]
    public void J34_ACapture_StopsAtItsLimit_OrWhenTheAppLeaves_TheGuiButtonShowingItsTime_ThenThePreviewOpens(string end, bool intro)
    {
        // A 3-second limit, so 1.5 s into a capture is half of it.
        BootRecording(3f, true, intro: intro);
        var gui = GlobalDestinationManager.Instance.m_Gui.Find("RecordingGUI");
        // The GUI button stays hidden until a capture starts.
        Assert.False(Active(gui, "Button"));
        RecordingManager.Instance.StartCapture();
        EngineHost.Run(1.5f);
        Assert.True(Active(gui, "Button"));
        // The GUI version uses a UI Text and an Image fill; 1.5 s shows as "00:01" and about 0.5
        // of the limit.
        Assert.Equal("00:01", gui.Find("Button/Recording/Text").GetComponent<Text>().text);
        Assert.InRange(gui.Find("Button/Recording/Progress").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        // While capturing, "Recording" is listed under both MapReload and MapHome in the GUI
        // permissions, and it is removed again when the capture ends.
        var hiders = Get<Dictionary<string, HashSet<string>>>(GuiElementsManager.Instance, "m_Permissions");
        Assert.True(hiders["MapReload"].Contains("Recording") && hiders["MapHome"].Contains("Recording"));
        if (end == "pause") EngineHost.Pause(true);
        if (end == "focus") EngineHost.Focus(false);
        // 1.5 + 1.6 = 3.1 s, just past the 3 s limit.
        if (end == "limit") EngineHost.Run(1.6f);
        Assert.False(RecordingManager.Instance.IsCapturing());
        Assert.Equal("StopRecording()", ScreenRecorder.LastCall);
        Assert.False(Active(gui, "Button"));
        Assert.False(hiders["MapReload"].Contains("Recording") || hiders["MapHome"].Contains("Recording"));
        // The pause and focus flags are restored before waiting, so the window can open.
        EngineHost.Pause(false);
        EngineHost.Focus(true);
        Assert.True(FlowScene.StepUntil(() => GameObject.FindObjectOfType<RecordingWindowBase>() != null, 40));
        var window = GameObject.FindObjectOfType<RecordingWindowBase>();
        // On the intro the window is the GUI kind, placed under GuiPrefabsManager, with its
        // screenshot image 960 wide and its sprite at 2 pixels per unit.
        Assert.Equal(intro, window is RecordingWindowGUI);
        if (intro)
        {
            Assert.Same(GuiPrefabsManager.Instance.transform, window.transform.parent);
            var image = window.transform.Find("ScreenShot").GetComponent<Image>();
            Assert.Equal(960f, image.rectTransform.sizeDelta.x, 0.01f);
            Assert.Equal(2f, image.sprite.pixelsPerUnit, 0.01f);
        }
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J34_AShortHold_DrainsTheFill_AndNothingStarts_NorWhenParentsTurnedRecordingOff(bool allowed)
    {
        // The preference is written in `setup`, before the game reads it during boot.
        var button = BootRecording(setup: dir => { if (!allowed) PlayerPrefs.SetInt("CapturingEnabled", 0); });
        // With recording turned off, the idle face is hidden as well.
        Assert.Equal(allowed, Active(button, "Idle"));
        Assert.False(Active(button, "Recording"));
        // When recording is off the press is 120 frames, longer than the hold that started a
        // countdown in the hold-to-record test, and still nothing must start.
        Press(button, allowed ? 30 : 120);
        if (allowed) Assert.InRange(Fill(button), 0.4f, 0.6f);
        EngineHost.Run(1f);
        // A second after the finger lifts, the fill has drained back to zero.
        Assert.Equal(0f, Fill(button));
        Assert.False(RecordingManager.Instance.IsCapturing());
        Assert.Null(button.parent.Find("Countdown(Clone)"));
        Assert.NotEqual("StartRecording()", ScreenRecorder.LastCall);
    }

    // ---------------- J35 vibration ----------------

    static void VibrationScene(bool on)
    {
        // A fresh host with only App and VibrateManager, so the log holds nothing but these tests'
        // vibration calls.
        TestHost.Boot();
        Listen();
        // The App's Vibration flag decides whether the plugin is called at all.
        Add<App>(Obj("App"), "Vibration", on);
        Obj("VibrateManager").AddComponent<VibrateManager>();
    }

    /// <summary>
    /// Keeps the text after the first "] " of each "[Vibration]" entry; "Log: [Vibration] Cancel()"
    /// becomes "Cancel()".
    /// </summary>
    static List<string> Calls => Log.Where(l => l.Contains("[Vibration]")).Select(l => l.Substring(l.IndexOf(']') + 2)).ToList();

    [Fact]
    public void J35_Entities_KeepTheMotorRunning_UntilTheLastOneGoes()
    {
        VibrationScene(true);
        // Adding one entity starts the motor at once, before any step.
        var shake = Obj("Shake").AddComponent<VibrateEntity>();
        Assert.Equal(new[] { "Vibrate([1,900,1,900], 2)" }, Calls);
        var timed = Obj("Timed").AddComponent<TimedVibrateEntity>();
        // The timed entity lives for three fixed steps.
        timed.SetFrameCount(3);
        shake.gameObject.SetActive(false);
        // Turning the first entity off doesn't cancel, because the timed one is still running.
        Assert.Equal("Vibrate([1,900,1,900], 2)", Calls.Last());
        for (int i = 0; i < 3; i++) EngineHost.Step(Time.fixedDeltaTime);
        Assert.True(timed != null);
        // The fourth fixed step destroys the timed entity, and being the last entity it brings the
        // single Cancel.
        EngineHost.Step(Time.fixedDeltaTime);
        Assert.True(timed == null);
        Assert.Equal(new[] { "Vibrate([1,900,1,900], 2)", "Vibrate([1,900,1,900], 2)", "Vibrate([1,900,1,900], 2)", "Cancel()" }, Calls);
    }

    [Fact]
    public void J35_VibrationOff_NeverCallsThePlugin_AndALoopEntityPulses()
    {
        VibrationScene(false);
        // With the App flag off, neither a disabled entity nor five seconds of a loop entity
        // reaches the plugin.
        Obj("Shake").AddComponent<VibrateEntity>().gameObject.SetActive(false);
        Obj("Loop").AddComponent<LoopVibrateEntity>();
        EngineHost.Run(5f);
        Assert.Empty(Calls);

        // A new scene with the flag on; Listen clears the calls from the first half.
        VibrationScene(true);
        Obj("Loop").AddComponent<LoopVibrateEntity>();
        // With the flag on, the loop entity vibrates once within 100 fixed steps, cancels on the
        // next step, stays quiet for 100 more, then vibrates again.
        EngineHost.Run(100 * Time.fixedDeltaTime, Time.fixedDeltaTime);
        Assert.Equal(new[] { "Vibrate([1,900,1,900], 2)" }, Calls);
        EngineHost.Step(Time.fixedDeltaTime);
        Assert.Equal("Cancel()", Calls.Last());
        EngineHost.Run(100 * Time.fixedDeltaTime, Time.fixedDeltaTime);
        Assert.Equal(2, Calls.Count);
        EngineHost.Step(Time.fixedDeltaTime);
        Assert.Equal(new[] { "Vibrate([1,900,1,900], 2)", "Cancel()", "Vibrate([1,900,1,900], 2)" }, Calls);
    }

    // ---------------- J36 housekeeping ----------------

    /// <summary>The game's floor buttons group, which a floor switch refreshes, and the piece between the two floors.</summary>
    static void FloorButtons(GameObject root)
    {
        // One mid-floor piece between the two floors, set on the world's FloorsManager.
        TestWorld.Set(root.GetComponentInChildren<FloorsManager>(true), "m_MidFloorTransforms", new[] { Obj("Mid0", root.transform).transform });
        var g = Obj("GameButtons", root.transform);
        // Each physics body uses its own object as m_Root.
        PhysicsBody Body(string n) { var b = Obj(n, g.transform); return Add<PhysicsBody>(b, "m_Root", b); }
        // The animator of the game's floor buttons, which a floor switch refreshes.
        Add<GameButtonsAnimator>(g, "m_Selection", Obj("Selection", g.transform).transform, "m_Up", Obj("Up", g.transform).transform,
            "m_Down", Obj("Down", g.transform).transform, "m_UpPB", Body("UpBody"), "m_DownPB", Body("DownBody"));
    }

    [Fact]
    public void J36_LeavingAFloor_DestroysItsDroppedObjectsOverTheCap_OnceIdleLongEnough_EachPickADifferentOne()
    {
        TestWorld.Build(root =>
        {
            // Caps each floor at one dropped object and requires 5 s of idle time before any can
            // be destroyed.
            var m = root.GetComponentInChildren<AutoDestroyObjectsManager>(true);
            TestWorld.Set(m, "m_ObjectCountOnFloor", 1);
            TestWorld.Set(m, "m_MinObjectIdleTime", 5f);
            FloorButtons(root);
        });
        // Eight items spread along x from -14 to 14, four units apart.
        var items = Enumerable.Range(0, 8).Select(i => TestWorld.Item("Item" + i, new Vector3(-14 + 4 * i, 3, 0))).ToList();
        // This item is never dragged, so it must survive every clear.
        var never = TestWorld.Item("NeverDropped", new Vector3(16, 3, 0));
        foreach (var go in items.Append(never)) go.AddComponent<AutoDestroyComponent>();
        EngineHost.Step();
        // Each item is picked up and moved one unit up, then dropped.
        foreach (var go in items) TestWorld.Drag(go.transform.position, go.transform.position + Vector3.up, 4);
        EngineHost.Run(1.5f);
        Assert.All(items, go => Assert.Equal("IdleGround", TestWorld.Model(go)));
        // The manager tracks all eight dropped items on floor 0, and not the one that was never
        // dragged.
        Assert.Equal(8, Get<Dictionary<int, List<AutoDestroyComponent>>>(AutoDestroyObjectsManager.Instance, "m_Objects")[0].Count);

        CameraControll.Instance.SwitchFloor(1, 0, false);
        // The switch itself destroys nothing; all nine items are still active.
        Assert.Equal(9, items.Append(never).Count(go => go != null && go.activeInHierarchy));
        EngineHost.Run(5f);
        Assert.Equal(1, CameraControll.Instance.GetComponent<CameraFloorer>().GetCurrentFloor());
        Assert.Equal(9, items.Append(never).Count(go => go != null));      // dropped a second or two ago (wall clock): not idle yet
        // With the idle time set to zero, clearing every floor but floor 1 brings floor 0 down to
        // the cap of one item.
        TestWorld.Set(AutoDestroyObjectsManager.Instance, "m_MinObjectIdleTime", 0f);
        AutoDestroyObjectsManager.Instance.ClearExcept(1);
        EngineHost.Step();
        Assert.True(never != null);
        Assert.Single(items, go => go != null);
        Assert.Empty(TestWorld.Errors);
    }

    [Fact]
    public void J36_OptimizationManager_GivesSkinnedPartsOneSharedAtlasMaterial_AndRebuildsItAfterAReset()
    {
        TestHost.Boot();
        Listen();
        // A 64 by 64 atlas that both the material art and the part sprites come from.
        var atlas = new Texture2D(64, 64);
        var art = EngineHost.CreatePrefab("BodyAndSkirt_Material");
        Add<SpriteRenderer>(art, "sprite", Sprite.Create(atlas, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)));
        Resources.Register("OptimizationMaterials/BodyAndSkirt_Material", art);
        var manager = Obj("OptimizationManager");
        // The manager starts inactive, so its typed child already exists when it wakes on
        // activation.
        manager.SetActive(false);
        Add<OptimizationManagerType>(Obj("Body", manager.transform), "m_Type", OptimizedSpriteMaterialType.BodyAndSkirt_Material);
        manager.AddComponent<OptimizationManager>();
        manager.SetActive(true);

        // Shared source mesh with UVs (0,0), (1,1) and (0.5,0) over the whole sprite.
        var mesh = new Mesh { vertices = new Vector3[3], uv = new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(0.5f, 0) } };
        // Two sprites cut from different atlas rectangles, so their UVs have to be mapped into the
        // atlas in different ways.
        var parts = new[] { new Rect(16, 32, 16, 16), new Rect(0, 0, 32, 64) }.Select(r =>
        {
            var go = Obj("Part", null, typeof(SkinnedMeshRenderer));
            go.GetComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
            Add<Convert_Sprite_SkinedBodyMesh>(go, "m_Sprite", Sprite.Create(atlas, r, new Vector2(0.5f, 0.5f)));
            return go.GetComponent<SkinnedMeshRenderer>();
        }).ToArray();
        EngineHost.Step();
        var material = parts[0].sharedMaterial;
        Assert.Same(material, parts[1].sharedMaterial);
        Assert.Same(atlas, material.mainTexture);
        // UV = (rect corner + uv * rect size) / 64. For (16,32,16,16) the uv (1,1) becomes
        // ((16+16)/64, (32+16)/64) = (0.5, 0.75).
        Assert.Equal(new[] { new Vector2(0.25f, 0.5f), new Vector2(0.5f, 0.75f), new Vector2(0.375f, 0.5f) }, parts[0].sharedMesh.uv);
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0.5f, 1), new Vector2(0.25f, 0) }, parts[1].sharedMesh.uv);
        // The source mesh keeps its own UVs, so each part must hold its own remapped mesh.
        Assert.Equal(new Vector2(1, 1), mesh.uv[1]);

        OptimizationManager.Instance.Reset();
        // Reset destroys the shared material; Unity's == null comparison reports true for a
        // destroyed object.
        Assert.True(material == null);
        // Asking again rebuilds a new material on the same atlas.
        var rebuilt = OptimizationManager.Instance.GetMaterial(OptimizedSpriteMaterialType.BodyAndSkirt_Material);
        Assert.True(rebuilt != null && rebuilt != material && rebuilt.mainTexture == atlas);
        // A type with no registered art throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => OptimizationManager.Instance.GetMaterial(OptimizedSpriteMaterialType.Svg_Material));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void J35_J36_Player_TheWorldsOwnComponents_FindTheirManagersInMain()
    {
        // Boots the full game into a world, so the managers come from the real Main scene, not
        // from helpers.
        FlowScene.BootIntoWorld();
        var world = DestinationManager.Instance.m_GameWorldRoot;
        FlowScene.Obj("Shake", world).AddComponent<VibrateEntity>();
        Assert.Equal("Vibrate([1,900,1,900], 2)", Vibration.LastCall);
        // MagicDust must come back as an object carrying a ParticleSystem, parented under the
        // world root.
        Assert.NotNull(ParticleManager.CreateEffect(ParticleType.MagicDust, Vector3.zero, world).GetComponent<ParticleSystem>());
        Assert.NotNull(OptimizationManager.Instance.GetMaterial(OptimizedSpriteMaterialType.ColorDragon_Material));
        // Putos is added next to a SpriteRenderer that already has a sprite.
        FlowScene.Add<SpriteRenderer>(FlowScene.Obj("Spot", world), "sprite", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).gameObject.AddComponent<Putos>();
        // A one-second clip: 44100 samples, one channel, 44100 Hz.
        FlowScene.Add<AudioZone>(FlowScene.Obj("Zone", world), "m_SoundSource", AudioClip.Create("Wind", 44100, 1, 44100, false));
        // One step runs the new components' startup; the test then requires no exceptions.
        EngineHost.Step();
        Assert.True(FlowScene.NoExceptions);
    }

    [Fact]
    public void J36_OptiCharacterAnimator_RunsFastAfterWaking_ThenOnlyWhileSeen_AndStopsAfterTheSelectorLetsGo()
    {
        TestHost.Boot();
        Listen();
        // Orthographic camera with size 5, looking at the origin from z = -10.
        var cam = Add<Camera>(Obj("Camera"), "orthographic", true, "orthographicSize", 5f);
        cam.transform.position = new Vector3(0, 0, -10);
        var character = Obj("Character");
        // The character is kept inactive until all its components are wired, so they start
        // together on activation.
        character.SetActive(false);
        var animator = character.AddComponent<Animator>();
        var opti = Add<OptiCharacterAnimator>(character, "m_CAnimator", Add<CharacterAnimatorBase>(character, "m_Animator", animator), "m_Animator", animator);
        var body = Obj("Body", character.transform);
        // A 100-pixel sprite at Unity's default 100 pixels per unit is one unit wide, centred on
        // the character.
        Add<SpriteRenderer>(body, "sprite", Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)));
        Add<OptiCharacterAnimationPass>(body, "m_Animator", opti);
        character.SetActive(true);
        Assert.True(animator.enabled);
        // Right after waking, the animator runs fast, somewhere between 10 and 30, then drops to
        // speed 1 within half a second.
        Assert.InRange(animator.speed, 10f, 30f);
        EngineHost.Run(0.5f);
        Assert.True(animator.enabled);
        Assert.Equal(1f, animator.speed);

        // At x = 30 the one-unit body is well outside the view, which is only 5 units from the
        // centre vertically; the animator stops.
        cam.transform.position = new Vector3(30, 0, -10);
        EngineHost.Step();
        Assert.False(animator.enabled);
        Assert.Equal(0f, animator.speed);
        // At x = 0.8 the body is back in view and the animator runs again.
        cam.transform.position = new Vector3(0.8f, 0, -10);
        EngineHost.Step();
        Assert.True(animator.enabled);

        // Releasing the selector doesn't stop the animator at once; it is off half a second later.
        opti.EnableBySelector(false);
        Assert.True(animator.enabled);
        Assert.Equal(1f, animator.speed);
        EngineHost.Run(0.5f);
        Assert.False(animator.enabled);
        opti.EnableBySelector(true);
        Assert.True(animator.enabled);
        // Deactivating the character turns the animator off as well.
        character.SetActive(false);
        Assert.False(animator.enabled);
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J36_FrameRate_Is30AtRest_And300WhileAFingerPans_UnlessFrameControlIsOff(bool control)
    {
        // Sets the App's FrameControl flag before the world starts.
        TestWorld.Build(root => TestWorld.Set(root.GetComponentInChildren<App>(true), "FrameControl", control));
        // With control on, rest is 30 frames per second; with it off, the rate stays at 300.
        int rest = control ? 30 : 300;
        EngineHost.Run(1f);
        Assert.Equal(rest, Application.targetFrameRate);
        // The finger stays down (lift: false), so the pan keeps the rate at 300.
        TestWorld.Drag(new Vector3(-3, 6), new Vector3(-6, 6), 10, lift: false);
        Assert.Equal(300, Application.targetFrameRate);
        // Lifting the finger and waiting two seconds brings the rest rate back.
        Input.SetTouch(0, TestWorld.Screen(new Vector3(-6, 6)), TouchPhase.Ended);
        EngineHost.Run(2f);
        Assert.Equal(rest, Application.targetFrameRate);
        // Two registrations and one unregistration of the same name, with no step in between; the
        // test expects the rest rate straight after.
        FrameManager.Instance.Register("panel");
        FrameManager.Instance.Register("panel");
        FrameManager.Instance.Unregister("panel");
        Assert.Equal(rest, Application.targetFrameRate);
    }

    // ---------------- J37 validity checks ----------------

    [Fact]
    public void J37_DoTest_ReportsEachBrokenObject_ThroughEveryCheck()
    {
        TestHost.Boot();
        // Each object carries one problem that DoTest should report: a loose interactable, an
        // audio controller, a snapper holder with an empty transform list, and a plain Animation.
        Obj("Loose", null, typeof(InteractableObject));
        Obj("Music", null, typeof(AudioSource), typeof(AudioController));
        Add<SnapperHolder>(Obj("Holder"), "m_SnapTransforms", new List<Transform>());
        Obj("Wing", null, typeof(Animation));
        // The door's Animation has an OptiMomentFactorAnimation beside it, so it must not be
        // reported.
        var opti = Obj("Door", null, typeof(Animation));
        Add<OptiMomentFactorAnimation>(opti);
        EngineHost.Step();
        // Listen runs after the setup step, so only DoTest's messages are checked.
        Listen();
        new ObjectValidityTests().DoTest();
        // The checks report through warnings; the messages are matched as the code writes them.
        var warnings = Log.Where(l => l.StartsWith("Warning")).ToList();
        Assert.Contains(warnings, w => w.Contains("Interactable object on Loose"));
        Assert.Contains(warnings, w => w.Contains("Audio controller found Music"));
        Assert.Contains(warnings, w => w.Contains("Snapper holder dont have parameters name = Holder"));
        Assert.Contains(warnings, w => w.Contains("Snapper holder dont have snap transforms name = Holder"));
        Assert.Contains(warnings, w => w.Contains("Animation dont have opti name = Wing"));
        Assert.DoesNotContain(warnings, w => w.Contains("Animation dont have opti name = Door"));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void J37_RuntimeFix_RenamesAccentedAndUnnumberedIds_Only()
    {
        TestHost.Boot();
        // The registration manager and its three registrators, which the ids below are set
        // through.
        Obj("RegisterManager", null, typeof(RegisterManager), typeof(AllObjectsRegistrator), typeof(DynamicObjectsRegistrator), typeof(StaticObjectsRegistrator));
        DynamicObject Item(string id)
        {
            // Every object gets an empty parameter asset before its id is set.
            var d = Add<DynamicObject>(Obj(id), "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
            d.SetId(id);
            return d;
        }
        // An id with an accented first letter and a number suffix.
        var accented = Item("Šaldytuvas%1_2");
        var plain = Item("Box%1_3");
        var bare = Item("Lamp");
        EngineHost.Step();
        Listen();
        new ObjectValidityTests().RuntimeFix();
        // Only the accented letter is replaced; the suffix stays as it was.
        Assert.Equal("Saldytuvas%1_2", accented.GetId());
        // A plain id that already has a number is left as it is.
        Assert.Equal("Box%1_3", plain.GetId());
        // An id with no "%" part gets one added after its name.
        Assert.StartsWith("Lamp%", bare.GetId());
        // The fix logs a count of the transforms it looked at, here 3.
        Assert.Contains(Log, l => l.Contains("Dynamic objects name test. 3 transforms"));
    }
}
