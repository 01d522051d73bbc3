// Tests of jobs J07 (touch routing) and J08 (drag and drop an object), and the shared game-world scene used by
// SnapTests and CameraTests: the managers of the Main scene, a camera over two floors and polygon ground.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The objects a gameplay scene holds, built as the scene file would (fields set before waking).</summary>
internal static class TestWorld
{
    /// <summary>
    /// Errors exposes TestHost's error list through TestWorld, and NoErrors lower down asks
    /// TestHost to check that same list, so both sides see the errors of one host.
    /// </summary>
    public static List<string> Errors => TestHost.Errors;
    /// <summary>
    /// Root is the parent of every manager object that Build makes; it and the other static fields
    /// are reassigned on each Build call, so they always refer to the most recently built scene.
    /// </summary>
    public static GameObject Root;
    public static Camera Cam;
    public static CameraControll Control;
    public static Transform[] Floors, Dynamic;
    public static DataSoundManager Sounds;
    public static DataParticleManager Particles;
    /// <summary>
    /// Ground and Offshore are layer numbers; Build names them before any collider uses them,
    /// GroundPolygon puts its colliders on Ground unless told otherwise, and the gravity theory
    /// puts its water on Offshore.
    /// </summary>
    public const int Ground = 15, Offshore = 31;

    /// <summary>Builds the scene inactive, then wakes it and runs one frame. Floor 0 spans x -20..20, y 0..10; floor 1 y 12..22.</summary>
    public static void Build(Action<GameObject> extra = null)
    {
        // Booting the host comes first so that everything made below belongs to the new run, and
        // the two layer names are set before the ground polygons that are placed on those layers.
        TestHost.Boot();
        LayerMask.SetLayerName(Ground, "Ground");
        LayerMask.SetLayerName(Offshore, "GroundOffshore");
        Root = new GameObject("App");
        // Root is deactivated before any child exists, so none of the components added below wake
        // until Root.SetActive(true) at the end; this is what lets Add fill their serialized
        // fields before their Awake or OnEnable reads them.
        Root.SetActive(false);
        var t = Root.transform;
        // Every Add call takes the object followed by name and value pairs handed to TestHost.Add;
        // here App's FrameControl field is set to true.
        Add<App>(Obj("App", t), "FrameControl", true);
        Add<AdvancedTime>(Obj("AdvancedTime", t));
        Add<FrameManager>(Obj("FrameManager", t));
        Add<GuiElementsManager>(Obj("GuiElementsManager", t));
        Add<PhysicsButtons>(Obj("PhysicsButtons", t));
        Add<AnalyticsManager>(Obj("AnalyticsManager", t));
        Add<TopsManager>(Obj("TopsManager", t), "m_Tops", new GameObject[0]);
        Add<AutoDestroyObjectsManager>(Obj("AutoDestroyObjectsManager", t));
        Add<GravityManager>(Obj("GravityManager", t), "m_SelectorEdgeTransform", Obj("SelectorEdge", t).transform);
        var reg = Obj("RegisterManager", t);
        // One RegisterManager object carries the RegisterManager component and nine registrators,
        // added by type in this order rather than each on its own object.
        foreach (var type in new[] { typeof(RegisterManager), typeof(DynamicObjectsRegistrator), typeof(DragObjectsRegistrator),
            typeof(ElevatorsRegistrator), typeof(ZetArrangerRegistrator), typeof(AllObjectsRegistrator), typeof(InGameCharactersRegistrator),
            typeof(SnakeDragonRegistrator), typeof(SnakeDragonLairRegistrator), typeof(StaticObjectsRegistrator) })
            reg.AddComponent(type);
        var physics = Obj("PhysicsBroadphase", t);
        // The broadphase grid spans world (-50, -50) to (50, 50) in 20 by 20 divisions, so each
        // cell is 5 units square; the broadphase test places a body just inside Min at x -49.8 and
        // casts a ray just outside it at x -50.2.
        var min = Obj("Min", physics.transform); min.transform.position = new Vector3(-50, -50, 0);
        var max = Obj("Max", physics.transform); max.transform.position = new Vector3(50, 50, 0);
        Add<PhysicsBroadphase>(physics, "Min", min.transform, "Max", max.transform, "DivisionsX", 20, "DivisionsY", 20);
        // The sound and particle parameter assets start empty and are kept in static fields so
        // that Sound and Effect can add table entries after Build has returned.
        Sounds = ScriptableObject.CreateInstance<DataSoundManager>();
        // Each AudioShot copy carries an AudioSource; Plays later finds a playing sound by looking
        // for AudioController children named "Audio_" plus the sound id.
        var shot = EngineHost.CreatePrefab("AudioShot");
        shot.AddComponent<AudioSource>();
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", Sounds, "m_AudioShot", shot);
        Add<InputProcess>(Obj("InputProcess", t));
        Add<IngameAudio>(Obj("IngameAudio", t));
        Particles = ScriptableObject.CreateInstance<DataParticleManager>();
        Add<ParticleManager>(Obj("ParticleManager", t), "m_Parameters", Particles);

        var level = Obj("Level", t);
        // Two floors sit under Level, and each has one Dynamic child; Dynamic[i] holds floor i's
        // movable objects, and Item parents to Dynamic[0] when no parent is given.
        Floors = new[] { Obj("Floor0", level.transform).transform, Obj("Floor1", level.transform).transform };
        Dynamic = new[] { Obj("Dynamic0", Floors[0]).transform, Obj("Dynamic1", Floors[1]).transform };
        foreach (var d in Dynamic) Add<PositionHub>(d.gameObject);
        // FloorsManager gets both floor transforms and a single mid-floor transform, which also
        // sits under Level.
        Add<FloorsManager>(Obj("FloorsManager", t), "m_FloorTransforms", Floors, "m_MidFloorTransforms", new[] { Obj("Mid0", level.transform).transform });
        // The dragging folder is its own object carrying a DragObjectsSorter; the drop tests check
        // that a released box ends up back under its floor's Dynamic folder, not under this
        // folder.
        Add<DestinationManager>(Obj("DestinationManager", t), "m_FloorDynamicObjects", Dynamic,
            "m_DraggingFolder", Add<DragObjectsSorter>(Obj("Dragging", t)).transform);
        Add<CharacterSelection>(Obj("CharacterSelection", t), "m_DynamicRows", new DynamicCharSelectionBG[0]);

        var camRoot = Obj("CameraControll", t);
        // An orthographic size of 5 shows 10 world units of height, and the local position (0, 5,
        // -10) centres the view on floor 0's y range 0..10; on a 1920x1080 screen, as the pan test
        // assumes, the half width is 5 * 1920 / 1080 = 8.89.
        Cam = Add<Camera>(Obj("Camera", Obj("CameraParent", camRoot.transform).transform), "orthographic", true, "orthographicSize", 5f);
        Cam.transform.localPosition = new Vector3(0, 5, -10);
        // The MainCamera tag is what Unity's Camera.main looks up.
        Cam.gameObject.tag = "MainCamera";
        // The floor buttons ride with the camera, in its lower right corner.
        var buttons = Obj("Buttons", Cam.transform);
        // The local z of 10 cancels the camera's -10, which puts the buttons at world z 0; x 7 and
        // y -3 fall inside the 8.89 by 5 half view, in its lower right.
        buttons.transform.localPosition = new Vector3(7, -3, 10);
        var up = Obj("Up", buttons.transform);
        var down = Obj("Down", buttons.transform);
        // The down button sits 1.2 units below the up button, and both are children of Buttons, so
        // they move with the camera.
        down.transform.localPosition = new Vector3(0, -1.2f, 0);
        var upButton = Obj("FloorUp", up.transform).AddComponent<FloorUpButton>();
        var downButton = Obj("FloorDown", down.transform).AddComponent<FloorDownButton>();
        // The animator's two bodies are 1x1 Click bodies that Body makes on child objects of the
        // two floor buttons, so touches on the buttons go through the same broadphase as touches
        // on items.
        Add<GameButtonsAnimator>(buttons, "m_Selection", Obj("Selection", buttons.transform).transform, "m_Up", up.transform, "m_Down", down.transform,
            "m_UpPB", Body(upButton.gameObject, "Click", PhysicsBodyType.Click, Vector2.one),
            "m_DownPB", Body(downButton.gameObject, "Click", PhysicsBodyType.Click, Vector2.one));
        // CameraControll moves and switches at a speed of 1 and holds the buttons parent, which is
        // also its only momental auto-refresh transform; its continuous auto-refresh list is
        // empty.
        Control = Add<CameraControll>(camRoot, "m_Camera", Cam, "m_MoveSpeed", 1f, "m_SwitchSpeed", 1f, "m_ButtonsParent", buttons.transform,
            "m_MomentalAutoRefreshTransforms", new[] { buttons.transform }, "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        Add<CameraParentSelectorMover>(camRoot);
        var ads = Obj("JalreTroControl", t);
        // JalreTroControl gets its init component plus one child object for each ad slot and UI
        // field it holds, so none of these references is left unset when Root wakes.
        Add<JalreTroControl>(ads, "alvitroInitad", Add<JalreTro.JalreTroInit>(Obj("Init", ads.transform)), "alvitroBannerAd", Obj("BannerAd", ads.transform),
            "alvitroRewardAd", Obj("RewardAd", ads.transform), "alvitroOpenAd", Obj("OpenAd", ads.transform),
            "alvitroInterstitalAD", Obj("InterstitialAd", ads.transform), "NetworkErrorGo", Obj("NetworkError", ads.transform),
            "RewardAdUI", Obj("RewardAdUI", ads.transform), "BannerAdUI", Obj("BannerAdUI", ads.transform));
        // StateManager is added here, but its first state is only set after Root has woken.
        Add<StateManager>(Obj("StateManager", t));
        // The camera floor rects match the floors: x -20..20 with y 0..10 and y 12..22. The pan
        // test expects a held view to stop 1 unit past the right edge at 20 - 8.89 + 1 = 12.11,
        // and a released view to settle back at 11.11, which is consistent with a soft offset of 1
        // and a hard offset of 0.
        Add<CameraFloorer>(camRoot, "m_FloorRects", new List<Rect> { new Rect(-20, 0, 40, 10), new Rect(-20, 12, 40, 10) },
            "m_SoftOffset", 1f, "m_HardOffset", 0f);
        camRoot.AddComponent<CameraUserMover>();

        // Each ground is a 40 by 1 strip relative to its position, so floor 0's ground top is at y
        // 1 and floor 1's is at y 13; dropped items on floor 0 are expected to come to rest at y
        // 1.
        GroundPolygon("Ground0", Floors[0], new Vector2(0, 0), new[] { V(-20, 0), V(20, 0), V(20, 1), V(-20, 1) });
        GroundPolygon("Ground1", Floors[1], new Vector2(0, 12), new[] { V(-20, 0), V(20, 0), V(20, 1), V(-20, 1) });
        // extra runs while Root is still inactive, so anything it adds or changes wakes together
        // with the rest of the scene and is already there when the managers first look.
        extra?.Invoke(Root);
        Root.SetActive(true);
        // The first state is set only after activation, because StateManager.Instance is read here
        // and only exists once the StateManager has woken.
        StateManager.Instance.SetState(new GameStateBase());
        // The log cache is cleared before the level entry is logged, so this entry is the only one
        // in it when the first frame runs.
        alvitroLog.cacheLogStack.Clear();
        alvitroLog.LevelLog("A0", "0");                                            // the level's first floor is open
        EngineHost.Step();
    }

    /// <summary>
    /// V only shortens the Vector2 constructor for point lists.
    /// </summary>
    public static Vector2 V(float x, float y) { return new Vector2(x, y); }

    public static void NoErrors() => TestHost.NoErrors();

    /// <summary>A polygon ground collider on the Ground layer, its points relative to `at`.</summary>
    public static PolygonCollider2D GroundPolygon(string name, Transform parent, Vector2 at, Vector2[] points, int layer = Ground)
    {
        var go = Obj(name, parent);
        // The layer has to be set for the ground to count as Ground (or Offshore); the points are
        // local to the object, so `at` moves the whole shape, e.g. at (0, 12) lifts floor 1's
        // strip to y 12..13.
        go.layer = layer;
        go.transform.position = at;
        var c = go.AddComponent<PolygonCollider2D>();
        c.points = points;
        return c;
    }

    /// <summary>A draggable object as the game's prefabs hold it: behaviour model, DynamicObject with its data,
    /// DynamicPosition, and a Click body on a child collider (a 1x1 box).</summary>
    public static GameObject Item(string name, Vector3 position, Transform parent = null, Type behaviour = null)
    {
        // The item is built inactive so that all of Equip's components, and their fields, are in
        // place before any of them wakes.
        var go = new GameObject(name);
        go.SetActive(false);
        // SetParent with worldPositionStays false comes first, and then the world position is
        // written, so the item ends at `position` in world space wherever its parent sits.
        go.transform.SetParent(parent ?? Dynamic[0], false);
        go.transform.position = position;
        Equip(go, behaviour);
        go.SetActive(true);
        return go;
    }

    /// <summary>The same item as a prefab asset, for the creators to copy.</summary>
    public static GameObject ItemPrefab(string name, Type behaviour = null)
    {
        // The prefab variant gets the same components but is neither placed nor parented here; the
        // copies that the creators make of it decide where they go.
        var go = EngineHost.CreatePrefab(name);
        Equip(go, behaviour);
        return go;
    }

    static void Equip(GameObject go, Type behaviour)
    {
        // StandardDynamicBehaviourModel is the default model; the cloud test passes
        // CloudBehaviourModel instead.
        go.AddComponent(behaviour ?? typeof(StandardDynamicBehaviourModel));
        // Each item gets its own new DataDynamicObject, so no two items share a parameter asset.
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        // The click body is a 1x1 box centred on the item, so an item at (2, 3) answers touches in
        // x 1.5..2.5 and y 2.5..3.5.
        Body(go, "Click", PhysicsBodyType.Click, Vector2.one);
    }

    public static PhysicsPolygon Body(GameObject root, string name, PhysicsBodyType type, Vector2 size, Vector2 offset = default)
    {
        // Body puts the collider on a child object named after the body, and passes the owning
        // object as m_Root alongside the collider.
        var child = Obj(name, root.transform);
        var box = child.AddComponent<BoxCollider2D>();
        box.size = size;
        box.offset = offset;
        return Add<PhysicsPolygon>(child, "m_BodyType", type, "m_Root", root, "m_Collider", box);
    }

    /// <summary>Gives a sound id a clip (the DataSoundManager asset's table); the clip's name is the id.</summary>
    public static void Sound(string id)
    {
        // The clip is 441000 samples at 44100 Hz on one channel, which is ten seconds, and is
        // named after the id it is registered under.
        Sounds.m_Pick.Add(new CustomSound2 { m_SoundEnum = id, m_AudioClip = AudioClip.Create(id, 441000, 1, 44100, false) });
    }

    /// <summary>Gives a particle type its prefab (the DataParticleManager asset's table); the prefab is named after the type.</summary>
    public static void Effect(ParticleType type)
    {
        // The prefab is named type.ToString(), so a spawned WaterSplashEffect shows up as
        // "WaterSplashEffect(Clone)", which is the name the water test looks for.
        var prefab = EngineHost.CreatePrefab(type.ToString());
        prefab.AddComponent<ParticleSystem>();
        Particles.m_Particles.Add(new EffectData { m_EffectType = type, m_Prefab = prefab });
    }

    /// <summary>Whether a sound with this id plays under `t` (an AudioShot copy renamed after the clip).</summary>
    public static bool Plays(Transform t, string id)
    {
        // GetComponentsInChildren checks t itself and its descendants, and by default only active
        // ones, so a sound whose object has been disabled does not count as playing.
        foreach (var a in t.GetComponentsInChildren<AudioController>()) if (a.name == "Audio_" + id) return true;
        return false;
    }

    /// <summary>A body on its own object whose collider is a polygon (points local to the object, plus the collider offset).</summary>
    public static PhysicsPolygon PolyBody(string name, Vector3 at, PhysicsBodyType type, Vector2[] points, Vector2 offset = default)
    {
        var go = new GameObject(name);
        // PolyBody's object is inactive while the collider and the body fields are set; it is
        // parented to Root rather than to a floor, and unlike Body it sets no m_Root.
        go.SetActive(false);
        go.transform.SetParent(Root.transform, false);
        go.transform.position = at;
        var c = go.AddComponent<PolygonCollider2D>();
        c.points = points;
        // The collider offset moves the shape relative to the transform, so a box with offset (0,
        // 3) at (-10, -10) covers x -10.5..-9.5 and y -7.5..-6.5.
        c.offset = offset;
        var b = Add<PhysicsPolygon>(go, "m_BodyType", type, "m_Collider", c);
        go.SetActive(true);
        return b;
    }

    /// <summary>The screen pixel over a world point, through the scene camera.</summary>
    public static Vector2 Screen(Vector3 world) { return Cam.WorldToScreenPoint(world); }

    /// <summary>A finger pressed over world point `from`, moved on screen to where `to` was, then lifted.</summary>
    public static void Drag(Vector3 from, Vector3 to, int frames = 30, int finger = 0, bool lift = true)
    {
        // Both screen points are computed once, through the camera as it stands now, so if the
        // camera pans during the drag the finger still ends on the old pixel of `to`.
        Vector2 a = Screen(from), b = Screen(to);
        // The Began touch gets a frame of its own, so the press is handled before the first move
        // arrives.
        Input.SetTouch(finger, a, TouchPhase.Began);
        EngineHost.Step();
        for (int i = 1; i <= frames; i++)
        {
            // The blend factor min(1, 2i / frames) brings the finger to `to` halfway through: with
            // 30 frames it arrives at i = 15 and stays there for frames 16..30, and with 1 frame
            // it jumps straight to `to`.
            Input.SetTouch(finger, Vector2.Lerp(a, b, Mathf.Min(1f, 2f * i / frames)), TouchPhase.Moved);
            EngineHost.Step();
        }
        // With lift false the finger is left down in the Moved phase at `to`, and the caller ends
        // it later with its own Ended touch.
        if (!lift) return;
        Input.SetTouch(finger, b, TouchPhase.Ended);
        EngineHost.Step();
    }

    /// <summary>A tap on a world point: the finger pressed over it, then lifted, a frame each.</summary>
    public static void Tap(Vector3 world)
    {
        // A tap is a Began frame and an Ended frame at the same pixel, with no Moved frame in
        // between.
        Input.SetTouch(0, Screen(world), TouchPhase.Began);
        EngineHost.Step();
        Input.SetTouch(0, Screen(world), TouchPhase.Ended);
        EngineHost.Step();
    }

    /// <summary>
    /// These four helpers only forward to Scenes and TestHost, so scene code and tests can use a
    /// single prefix.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null) => Scenes.Obj(name, parent);
    public static T Add<T>(GameObject go, params object[] fields) where T : Component => TestHost.Add<T>(go, fields);
    public static void Set(object target, string name, object value) => Scenes.Set(target, name, value);
    public static T Get<T>(object target, string name) => TestHost.Get<T>(target, name);

    /// <summary>
    /// Model returns the type name of the current placement model, which the tests compare with
    /// names such as "InputDown", "PostDrag" and "IdleGround".
    /// </summary>
    public static string Model(GameObject go) { return go.GetComponent<BehaviourModelBase>().GetCurModelType(); }
}

public class InputTests
{
    [Fact]
    public void J07_TouchOnObjectDragsIt_TouchOnEmptyGroundPansCamera()
    {
        TestWorld.Build();
        var box = TestWorld.Item("Box", new Vector3(2, 3, 0));
        // The extra step lets the newly active box run its first frame before any touch arrives.
        EngineHost.Step();

        // The finger stays down so that the held state can be checked; the test expects x under
        // the finger at 5 but y at about 6.6, which is 0.6 above the finger.
        TestWorld.Drag(new Vector3(2, 3), new Vector3(5, 6), lift: false);
        Assert.Equal("InputDown", TestWorld.Model(box));
        Assert.Equal(5f, box.transform.position.x, 0.3f);
        Assert.Equal(6.6f, box.transform.position.y, 0.3f);
        // This is the lift that Drag skipped, at the same pixel where the finger stopped.
        Input.SetTouch(0, TestWorld.Screen(new Vector3(5, 6)), TouchPhase.Ended);
        EngineHost.Step();

        // The press at (-3, 6) hits no item, because the box now sits near (5, 6.6). Moving the
        // finger 3 units to the left should move the camera to the right by more than 1.
        var camX = TestWorld.Cam.transform.localPosition.x;
        TestWorld.Drag(new Vector3(-3, 6), new Vector3(-6, 6));
        Assert.True(TestWorld.Cam.transform.localPosition.x > camX + 1f, "the camera follows the pan to the right");
        TestWorld.NoErrors();
    }

    [Fact]
    public void J08_DroppedObjectFallsToTheGroundWithItsSoundAndIdles()
    {
        FlowScene.BootIntoWorld();                                                 // the player's Pandora: its box on floor 1's ground (top y 41)
        // The drop clip goes into the SoundManager's own parameters asset, read through its
        // m_Parameters field, because this scene comes from FlowScene and not from
        // TestWorld.Build.
        TestWorld.Get<DataSoundManager>(SoundManager.Instance, "m_Parameters").m_Pick.Add(new CustomSound2 { m_SoundEnum = DropSounds.Drop,
            m_AudioClip = AudioClip.Create(DropSounds.Drop, 441000, 1, 44100, false) });
        CameraControll.Instance.SwitchFloor(1, 2, true);                           // where the map's level opens
        // The box is looked up by its full hierarchy path, name included, exactly as it stands in
        // the world scene.
        var box = GameObject.Find("Pandora/Floor1/Dynamic/Box%1");

        // The drop point (6, 45) lies above the ground top at y 41, so after release the box is
        // expected to fall 4 units, reach IdleGround within a second, land at x 6 and y 41 under
        // floor 1's dynamic folder, and play the drop sound.
        FlowScene.Drag(CameraControll.Instance.GetCamera(), box.transform.position, new Vector3(6, 45));
        Assert.Equal("PostDrag", TestWorld.Model(box));
        EngineHost.Run(1f);
        Assert.Equal("IdleGround", TestWorld.Model(box));
        Assert.Same(DestinationManager.Instance.m_FloorDynamicObjects[1], box.transform.parent);
        Assert.Equal(6f, box.transform.position.x, 0.3f);
        Assert.Equal(41f, box.transform.position.y, 0.01f);
        Assert.True(TestWorld.Plays(box.transform, DropSounds.Drop));
        TestWorld.NoErrors();
    }

    [Fact]
    public void J07_Broadphase_RayFindsBodiesByTypeAndExactShape()
    {
        TestWorld.Build();
        var triangle = TestWorld.PolyBody("Triangle", new Vector3(10, 10), PhysicsBodyType.Click, new[] { V(5, 0), V(3, 2), V(1, 0) });
        var shifted = TestWorld.PolyBody("Shifted", new Vector3(-10, -10), PhysicsBodyType.Click,
            new[] { V(-0.5f, -0.5f), V(0.5f, -0.5f), V(0.5f, 0.5f), V(-0.5f, 0.5f) }, new Vector2(0, 3));
        var edge = TestWorld.PolyBody("Edge", new Vector3(-49.8f, 0), PhysicsBodyType.Click,
            new[] { V(-0.5f, -0.5f), V(0.5f, -0.5f), V(0.5f, 0.5f), V(-0.5f, 0.5f) });
        var holder = TestWorld.PolyBody("Holder", new Vector3(13, 10.5f), PhysicsBodyType.SnapperHolder,
            new[] { V(-0.5f, -0.5f), V(0.5f, -0.5f), V(0.5f, 0.5f), V(-0.5f, 0.5f) });
        var corner = TestWorld.PolyBody("Corner", new Vector3(20, -20), PhysicsBodyType.Click,
            new[] { V(0, 0), V(4, 0), V(4, 1), V(1, 1), V(1, 4), V(0, 4) });
        // One step lets the newly active bodies register with the broadphase before it is queried.
        EngineHost.Step();
        var grid = PhysicsBroadphase.Instance;

        // The triangle's world corners are (15, 10), (13, 12) and (11, 10), so (13, 10.5) is
        // inside it; the holder box, x 12.5..13.5 and y 10..11, also covers that point but has a
        // different type.
        Assert.Equal(new[] { triangle }, grid.Ray(V(13, 10.5f), PhysicsBodyType.Click));     // inside the triangle
        // The corner body is an L: one arm spans x 20..24 and y -20..-19, the other x 20..21 and y
        // -20..-16; (23, -17) lies within its bounds but in neither arm.
        Assert.Equal(new[] { corner }, grid.Ray(V(23.5f, -19.5f), PhysicsBodyType.Click));   // a concave shape: each arm
        Assert.Equal(new[] { corner }, grid.Ray(V(20.5f, -16.5f), PhysicsBodyType.Click));
        Assert.Empty(grid.Ray(V(23, -17), PhysicsBodyType.Click));                           // and not its notch
        // Within the triangle's bounds (x 11..15, y 10..12), at y 11.5 the shape only spans x
        // 12.5..13.5, so x 14.6 misses it.
        Assert.Empty(grid.Ray(V(14.6f, 11.5f), PhysicsBodyType.Click));                      // in its bounds, outside the shape
        Assert.Equal(new[] { holder }, grid.Ray(V(13, 10.5f), PhysicsBodyType.SnapperHolder)); // only the asked type
        Assert.Equal(new[] { shifted }, grid.Ray(V(-10, -7), PhysicsBodyType.Click));        // the collider's offset counts
        Assert.Empty(grid.Ray(V(-10, -10), PhysicsBodyType.Click));
        Assert.Equal(new[] { edge }, grid.Ray(V(-50.2f, 0), PhysicsBodyType.Click));         // off the grid: the edge cell
        // The triangle overlaps the holder's box, and that holder is the only SnapperHolder body
        // in the scene.
        Assert.Equal(new[] { holder }, grid.GetCollisionsList(triangle, PhysicsBodyType.SnapperHolder));
        Assert.Empty(grid.GetCollisionsList(triangle, PhysicsBodyType.Click));               // never itself

        // While disabled, the body drops out of ray results; once it is enabled again it is found
        // again.
        triangle.EnableBy(false, "test");
        Assert.Empty(grid.Ray(V(13, 10.5f), PhysicsBodyType.Click));
        triangle.EnableBy(true, "test");
        triangle.transform.position = new Vector3(30, 30);
        // Moving the transform alone is not enough here: Refresh is called so that the broadphase
        // holds the new spot. The moved corners are (35, 30), (33, 32) and (31, 30), which contain
        // (33, 30.5).
        triangle.Refresh();
        Assert.Empty(grid.Ray(V(13, 10.5f), PhysicsBodyType.Click));
        Assert.Equal(new[] { triangle }, grid.Ray(V(33, 30.5f), PhysicsBodyType.Click));
        TestWorld.NoErrors();
    }

    [Fact]
    public void J07_Touch_PicksTheFrontObject_StopsAtBlocks_IgnoresFingersFromTen_AndDisabledInput()
    {
        TestWorld.Build();
        var back = TestWorld.Item("Back", new Vector3(2, 3, 0));
        // Front sits at z -1, closer to the camera at z -10 than Back at z 0. Its box spans x
        // 1.7..2.7 and Back's x 1.5..2.5, so a press at x 2.1 falls on both.
        var front = TestWorld.Item("Front", new Vector3(2.2f, 3, -1));
        var lone = TestWorld.Item("Lone", new Vector3(-4, 3, 0));
        var spare = TestWorld.Item("Spare", new Vector3(7, 3, 0));
        // The block sits at z -2, in front of Lone, and covers x -5..-3 and y 2..4, which is the
        // whole of Lone's click box.
        var block = TestWorld.PolyBody("Block", new Vector3(-4, 3, -2), PhysicsBodyType.InteractionBlock,
            new[] { V(-1, -1), V(1, -1), V(1, 1), V(-1, 1) });
        EngineHost.Step();

        // Finger 0 stays down on Front, and later fingers are added on top of it.
        TestWorld.Drag(new Vector3(2.1f, 3), new Vector3(3, 3), 4, lift: false);
        Assert.Equal("InputDown", TestWorld.Model(front));
        Assert.NotEqual("InputDown", TestWorld.Model(back));
        TestWorld.Drag(new Vector3(-4, 3), new Vector3(-4, 4), 4, finger: 1, lift: false);
        Assert.NotEqual("InputDown", TestWorld.Model(lone));                      // behind the block
        // Finger 10 is lifted at the end, yet Back is still not picked: the test expects finger
        // numbers from ten upward to be ignored.
        TestWorld.Drag(new Vector3(2, 3), new Vector3(3, 3), 4, finger: 10);
        Assert.NotEqual("InputDown", TestWorld.Model(back));

        InputProcess.Instance.EnableInputs(false);                                 // drops what fingers hold at once
        // Turning input off is expected to drop the held Front right away, so it is idle on the
        // ground (top at y 1) without running another frame.
        Assert.Equal("IdleGround", TestWorld.Model(front));
        Assert.Equal(1f, front.transform.position.y, 0.01f);
        block.EnableBy(false, "test");
        // Even with the block disabled, finger 2 grabs nothing while input is off; only after
        // EnableInputs(true) does finger 3 pick Lone.
        TestWorld.Drag(new Vector3(-4, 3), new Vector3(-4, 4), 4, finger: 2);
        Assert.NotEqual("InputDown", TestWorld.Model(lone));
        InputProcess.Instance.EnableInputs(true);
        TestWorld.Drag(new Vector3(-4, 3), new Vector3(-4, 4), 4, finger: 3, lift: false);
        Assert.Equal("InputDown", TestWorld.Model(lone));
        TestWorld.Drag(new Vector3(2, 5), new Vector3(2, 5), 1, finger: 10, lift: false);   // a finger from ten stays down
        // Fingers 0, 1 and 3 are still down here, and finger 10 is held on empty ground, yet
        // finger 4 still picks Spare.
        TestWorld.Drag(new Vector3(7, 3), new Vector3(6, 3), 4, finger: 4, lift: false);    // the fingers after it still count
        Assert.Equal("InputDown", TestWorld.Model(spare));
        TestWorld.NoErrors();
    }

    [Fact]
    public void J07_Pan_GlidesOnAfterRelease_StopsAtTheFloorEdges_FollowsAnObjectHeldAtTheScreenEdge()
    {
        TestWorld.Build();
        var cam = TestWorld.Cam.transform;
        TestWorld.Item("Box", new Vector3(2, 3, 0));
        EngineHost.Step();
        // The box is held at x -8.7, just inside the left edge of the view at x -8.89, and the
        // camera is expected to move left while it is held there.
        TestWorld.Drag(new Vector3(2, 3), new Vector3(-8.7f, 3), 10, lift: false);  // held near the left edge
        EngineHost.Run(0.5f);
        Assert.True(cam.localPosition.x < -0.5f, "the view scrolls toward the held object");
        Input.SetTouch(0, TestWorld.Screen(new Vector3(-8.7f, 3)), TouchPhase.Ended);
        EngineHost.Run(3);
        // The camera is moved back to the middle before the glide is checked, so the earlier
        // scroll does not affect it.
        TestWorld.Control.SetLocalPosition(new Vector3(0, 5, 0));

        // A 4 unit swipe to the left over empty ground, lifted over 6 frames; one more frame after
        // release should move the camera a little further to the right.
        TestWorld.Drag(new Vector3(2, 5), new Vector3(-2, 5), 6);
        float atRelease = cam.localPosition.x;
        EngineHost.Step();
        Assert.True(cam.localPosition.x > atRelease + 0.01f, "inertia after release");
        EngineHost.Run(3);
        float rest = cam.localPosition.x;
        EngineHost.Step();
        // After 3 seconds the glide has stopped, and a further frame changes nothing.
        Assert.Equal(rest, cam.localPosition.x);

        // Each swipe covers 14 units, starting 7 right of the camera and ending 7 left of it. The
        // first three are lifted, and the fourth is held so that the limit can be checked while
        // the finger is still down.
        for (int i = 0; i < 4; i++) TestWorld.Drag(new Vector3(cam.localPosition.x + 7, 5), new Vector3(cam.localPosition.x - 7, 5), 10, lift: i < 3);
        // The expected value is 20 - 5 * 1920 / 1080 + 1 = 12.11: the floor's right edge, minus
        // half the view width on a 1920x1080 screen, plus 1.
        Assert.Equal(20 - 5 * 1920f / 1080 + 1, cam.localPosition.x, 0.05f);      // held: the soft edge
        Input.SetTouch(0, TestWorld.Screen(new Vector3(cam.localPosition.x - 7, 5)), TouchPhase.Ended);
        EngineHost.Run(3);
        // After release the view is expected to settle at 20 - 8.89 = 11.11, with the view's right
        // border on the floor edge.
        Assert.Equal(20 - 5 * 1920f / 1080, cam.localPosition.x, 0.05f);           // released: back inside the floor
        TestWorld.NoErrors();
    }

    [Fact]
    public void J08_DropIntoWater_PlaysTheWatersSoundAndSplash_AndBobs()
    {
        TestWorld.Build(root =>
        {
            // The sea is on the Ground layer at (15, 0), covering x 10..20 and y 0..1.5, and is
            // marked as Ocean with a Splash sound and a water splash particle.
            var sea = TestWorld.GroundPolygon("Sea", TestWorld.Floors[0], V(15, 0), new[] { V(-5, 0), V(5, 0), V(5, 1.5f), V(-5, 1.5f) });
            TestWorld.Add<GroundSubLayer>(sea.gameObject, "m_SublayerType", SubLayerType.Ocean, "m_DropSound", new SoundType("Splash"),
                "m_DropParticle", ParticleType.WaterSplashEffect);
        });
        // Both the Drop and the Splash clips exist, so if no Drop sound plays it is not for want
        // of a clip.
        TestWorld.Sound(DropSounds.Drop);
        TestWorld.Sound("Splash");
        TestWorld.Effect(ParticleType.WaterSplashEffect);
        var box = TestWorld.Item("Box", new Vector3(2, 3, 0));
        TestWorld.Add<ObjectBottom>(box, "m_Width", 1f);
        EngineHost.Step();

        // The box is dropped over the sea at (14, 5). It is expected to idle as an ocean object,
        // play Splash and not Drop, spawn the splash effect in floor 0's dynamic folder, and keep
        // moving in height afterwards.
        TestWorld.Drag(new Vector3(2, 3), new Vector3(14, 5));
        EngineHost.Run(1.5f);
        Assert.Equal("IdleOcean", TestWorld.Model(box));
        Assert.True(TestWorld.Plays(box.transform, "Splash"));
        Assert.False(TestWorld.Plays(box.transform, DropSounds.Drop));
        Assert.NotNull(TestWorld.Dynamic[0].Find("WaterSplashEffect(Clone)"));
        var y = box.transform.position.y;
        EngineHost.Run(0.5f);
        Assert.NotEqual(y, box.transform.position.y);
        TestWorld.NoErrors();
    }
    [Fact]
    public void J08_PolygonLimitedVerletController_KeepsThePointAtTheOffsetArea()
    {
        TestWorld.Build();
        var area = TestWorld.Obj("Area", TestWorld.Root.transform);
        area.transform.position = new Vector3(0, 5);
        var polygon = area.AddComponent<PolygonCollider2D>();
        polygon.points = new[] { V(-1, -1), V(1, -1), V(1, 1), V(-1, 1) };
        // Atom starts at the centre of the area, (3, 5).
        polygon.offset = new Vector2(3, 0);                                        // the area is x 2..4, y 4..6
        var atom = TestWorld.Obj("Atom", TestWorld.Root.transform).AddComponent<VerletAtom>();
        atom.transform.position = new Vector3(3, 5);
        var handle = new GameObject("Handle");
        // The handle is inactive while the controller's fields are set, then activated, so the
        // controller wakes with its polygon, atom and speed in place.
        handle.SetActive(false);
        handle.transform.position = new Vector3(6, 5);                             // 2 right of the area
        TestWorld.Add<PolygonLimitedVerletController>(handle, "m_Polygon", polygon, "m_A", atom, "m_Position", true, "m_Speed", 20f);
        handle.SetActive(true);
        EngineHost.Run(2);
        // The handle is 2 units right of the area, yet the atom is expected at x 4.30, only 0.3
        // past the area's right edge at x 4, with y kept at 5.
        Assert.Equal(4.30f, atom.Position.x, 0.02f);                               // at most m_Lim outside, eased
        Assert.Equal(5f, atom.Position.y, 0.02f);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J08_RiddenDrill_FallsAndKeepsItsFlippedBottom()
    {
        TestWorld.Build();
        var drill = new GameObject("Drill");
        // The drill is built inactive so that every part and field is set before it wakes; the
        // rider in the seat's slot carries ObjectBase and Snapper.
        drill.SetActive(false);
        drill.transform.SetParent(TestWorld.Dynamic[0], false);
        drill.transform.position = new Vector3(0, 4);
        var model = TestWorld.Obj("Model", drill.transform);
        var holder = TestWorld.Obj("Seat", drill.transform);
        var slot = TestWorld.Obj("Slot", holder.transform);
        var rider = TestWorld.Obj("Rider", slot.transform);
        rider.AddComponent<ObjectBase>();
        rider.AddComponent<Snapper>();
        var data = ScriptableObject.CreateInstance<DataSnapperHolderAnimation>();
        data.m_StateName = new[] { "Ride" };
        // The seat's only snap slot is Slot, and its animation data names one state, "Ride".
        var seat = TestWorld.Add<SnapperHolder>(holder, "m_SnapTransforms", new List<Transform> { slot.transform }, "m_ParameterObject", data);
        TestWorld.Add<DrillBehaviourModel>(drill, "m_Displacement", new Vector3(0, 0.5f, 0), "m_Snapper", seat, "m_ModelTransform", model.transform,
            "m_Particles", TestWorld.Obj("Particles", drill.transform).AddComponent<ParticleSystem>());
        TestWorld.Add<DynamicObject>(drill, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        drill.AddComponent<DynamicPosition>();
        var bottom = TestWorld.Add<ObjectBottom>(drill, "m_Center", new Vector3(0.3f, 0, 0), "m_Width", 1f);
        var flip = TestWorld.Add<FlipObjectDragger>(drill, "m_Model", model.transform);
        drill.SetActive(true);
        EngineHost.Step();
        // Flipping mirrors the bottom's centre offset of 0.3 to -0.3. The same value is checked
        // again after the fall, which shows that landing keeps the flip.
        flip.SetFlip(true);
        Assert.Equal(-0.3f, bottom.GetOffset(ObjectBottomType.Ground).x, 0.001f);

        // The PostDrag model is started directly, without any touch, so the fall begins from y 4.
        drill.GetComponent<BehaviourModelBase>().CreatePlacementModel("PostDrag");
        EngineHost.Run(1.5f);
        Assert.Equal("DrillIdle", TestWorld.Model(drill));
        Assert.Equal(1.5f, drill.transform.position.y, 0.05f);                     // the ground at 1 plus the displacement
        Assert.Equal(-0.3f, bottom.GetOffset(ObjectBottomType.Ground).x, 0.001f);
        TestWorld.NoErrors();
    }

    [Fact]
    public void J08_ReleasedCloud_WandersWhereItWasLeft_InsteadOfFalling()
    {
        TestWorld.Build();
        // The cloud uses the item setup with CloudBehaviourModel as its behaviour.
        var cloud = TestWorld.Item("Cloud", new Vector3(-2, 3, 0), behaviour: typeof(CloudBehaviourModel));
        EngineHost.Step();

        // The drag is lifted at (3, 7.4), high above the ground. After that the cloud should keep
        // moving, staying between 0.001 and 1 unit from where it was left, and carry a
        // RandomZigZagEntity.
        TestWorld.Drag(new Vector3(-2, 3), new Vector3(3, 7.4f));
        var left = cloud.transform.position;
        EngineHost.Run(1f);
        var moved = cloud.transform.position;
        EngineHost.Run(2f);
        Assert.NotEqual(left, moved);
        Assert.NotEqual(moved, cloud.transform.position);
        Assert.InRange(Vector2.Distance(left, cloud.transform.position), 0.001f, 1f);
        Assert.NotNull(cloud.GetComponent<RandomZigZagEntity>());

        // The finger stays down, and one more frame is enough for the RandomZigZagEntity to be
        // gone.
        TestWorld.Drag(cloud.transform.position, new Vector3(-6, 6), lift: false);   // picked again: it stops wandering
        EngineHost.Step();
        Assert.Null(cloud.GetComponent<RandomZigZagEntity>());
        TestWorld.NoErrors();
    }

    /// <summary>Floor 0's ground ends at x 10, water (GroundOffshore) lies beyond; a pillar x 3..5, y 1..3 stands on the
    /// ground (its collider's transform at (4,1)) and hands what lands on it to a shelf.</summary>
    [Theory]
    [InlineData(4.8f, 6f, 1f, 4.5f, 3f, "Shelf")]     // on the pillar top, pushed in so the bottom fits
    [InlineData(4.8f, 6f, 3f, 4f, 3f, "Shelf")]       // wider than the top: centred on it
    [InlineData(4f, 2f, 1f, 4f, 2f, "Shelf")]         // starts inside the pillar: stays where it is
    [InlineData(8f, 6f, 1f, 8f, 1f, "Dynamic0")]      // plain ground
    [InlineData(-30f, 6f, 1f, -19.5f, 1f, "Dynamic0")] // beyond the floor: clamped into it first
    [InlineData(15f, 6f, 1f, 9.5f, 0.5f, "Dynamic0")] // over water: the nearest ground beside it
    public void J08_GravityFallPosition_OverPolygonGround(float x, float y, float width, float toX, float toY, string parent)
    {
        TestWorld.Build(root =>
        {
            // Floor 0's ground is cut back to x -20..10, its top still at y 1. The water is on the
            // Offshore layer and covers x 10..20 with its top at y 0.5.
            TestWorld.Floors[0].Find("Ground0").GetComponent<PolygonCollider2D>().points = new[] { V(-20, 0), V(10, 0), V(10, 1), V(-20, 1) };
            var water = TestWorld.GroundPolygon("Water", TestWorld.Floors[0], V(15, 0), new[] { V(-5, -5), V(5, -5), V(5, 0.5f), V(-5, 0.5f) }, TestWorld.Offshore);
            water.gameObject.AddComponent<GravityOffshore>().m_Up = false;
            // The pillar spans x 3..5 and y 1..3, and a GravityParentRedirect points what lands on
            // it to its Shelf child.
            var pillar = TestWorld.GroundPolygon("Pillar", TestWorld.Floors[0], V(4, 1), new[] { V(-1, 0), V(1, 0), V(1, 2), V(-1, 2) });
            pillar.gameObject.AddComponent<GravityParentRedirect>().m_RedirectTransform = TestWorld.Obj("Shelf", pillar.transform).transform;
        });
        var item = TestWorld.Item("Item", new Vector3(x, y, 0));
        // Only the width of the bottom matters to these cases; half of it is what the expected x
        // values keep off edges. At (4.8, 6) with width 1, x goes to 5 - 0.5 = 4.5; at (-30, 6) it
        // goes to -20 + 0.5 = -19.5; over the water at x 15 it goes to the ground's end at 10 -
        // 0.5 = 9.5, at the water's height of 0.5.
        TestWorld.Add<ObjectBottom>(item, "m_Width", width);
        // A StandardIdlePlacementModel on its own is given the item's behaviour model as parent,
        // so the fall position can be asked for directly, without running frames.
        var model = new StandardIdlePlacementModel();
        model.SetParent(item.GetComponent<BehaviourModelBase>());

        // The item's DynamicObject supplies the mask passed to the query, and the parent checked
        // afterwards is the object's name, either Shelf or Dynamic0.
        var fall = GravityManager.Instance.GetGravityFallPosition(model, item.GetComponent<DynamicObject>().GetMask());
        Assert.Equal(toX, fall.Position.x, 0.01f);
        Assert.Equal(toY, fall.Position.y, 0.01f);
        Assert.Equal(parent, fall.Parent.name);
        TestWorld.NoErrors();
    }

    /// <summary>
    /// InputTests has its own copy of V, so the point lists in its tests need no TestWorld prefix.
    /// </summary>
    static Vector2 V(float x, float y) { return new Vector2(x, y); }
}
