// Jobs J12 (character panel) and J13 (character look and face), and the scene CharWorld that J12-J15 build on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The managers a level scene holds, and a character built as its prefab is, fields set as the serializer does.</summary>
static class CharWorld
{
    /// <summary>
    /// Thin forwarders to the test host and scene helpers, so every test here reaches them through
    /// CharWorld.
    /// </summary>
    public static void NoErrors() => TestHost.NoErrors();

    /// <summary>
    /// Fields are given as alternating name and value pairs, as every call in this file passes
    /// them.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component => TestHost.Add<T>(go, fields);
    public static void Set(object target, string name, object value) => Scenes.Set(target, name, value);
    public static object Get(object target, string name) => TestHost.Get<object>(target, name);
    /// <summary>
    /// The listed component types are added to the new object, as the RegisterManager object below
    /// gets its registrators and logic components in one call.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] components) => Scenes.Obj(name, parent, false, components);

    /// <summary>Boots the engine and builds the level's managers under an inactive root, woken together like a loaded scene.</summary>
    public static GameObject Boot(Action<Transform> scene = null)
    {
        // The engine is booted before anything is created, so each Boot starts a fresh level.
        TestHost.Boot();
        var root = Obj("Level");
        // The root stays inactive until the end of Boot, so the managers and whatever the scene
        // callback adds are all in place before any of them wakes.
        root.SetActive(false);
        var t = root.transform;
        Add<App>(Obj("App", t), "FrameControl", true, "DefaultWorld", "Pandora");
        Add<FrameManager>(Obj("FrameManager", t));
        Add<AdvancedTime>(Obj("AdvancedTime", t));
        Add<InputProcess>(Obj("InputProcess", t));
        Add<IngameAudio>(Obj("IngameAudio", t));
        // The AudioShot prefab with its AudioSource and the sound table go to the SoundManager;
        // the table is also kept in Sounds so Sound can add entries to it later.
        var shot = EngineHost.CreatePrefab("AudioShot");
        shot.AddComponent<AudioSource>();
        Sounds = ScriptableObject.CreateInstance<DataSoundManager>();
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", Sounds, "m_AudioShot", shot);
        var physics = Obj("PhysicsBroadphase", t);
        var min = Obj("Min", physics.transform); min.transform.position = new Vector3(-100, -50, 0);
        var max = Obj("Max", physics.transform); max.transform.position = new Vector3(100, 50, 0);
        // The bounds run from -100 to 100 by -50 to 50 and are split into 20 by 10 divisions, so
        // each cell is 200/20 = 10 units wide and 100/10 = 10 units tall.
        Add<PhysicsBroadphase>(physics, "Min", min.transform, "Max", max.transform, "DivisionsX", 20, "DivisionsY", 10);
        var cam = Obj("CameraControll", t);
        // Orthographic size 5 gives a view 10 units tall; on a 1920 by 1080 screen it is 10 ×
        // 1920/1080 ≈ 17.8 units wide, the width the scroll test counts with.
        var camera = Add<Camera>(Obj("Camera", cam.transform), "orthographic", true, "orthographicSize", 5f);
        // The camera sits at z -50, in front of the z 0 plane the game objects live on.
        camera.transform.localPosition = new Vector3(0, 0, -50);
        // Two floor rectangles, each 100 wide and 20 tall: one from y -10 to 10, the other from y
        // 30 to 50.
        Add<CameraFloorer>(cam, "m_FloorRects", new List<Rect> { new Rect(-50, -10, 100, 20), new Rect(-50, 30, 100, 20) });
        // The refresh lists are given as empty arrays rather than left unset.
        Add<CameraControll>(cam, "m_Camera", camera, "m_MoveSpeed", 1f, "m_MomentalAutoRefreshTransforms", new Transform[0],
            "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        Obj("RegisterManager", t, typeof(RegisterManager), typeof(DynamicObjectsRegistrator), typeof(StaticObjectsRegistrator),
            typeof(AllObjectsRegistrator), typeof(InGameCharactersRegistrator), typeof(DragObjectsRegistrator), typeof(ZetArrangerRegistrator),
            typeof(MusicBandLogic), typeof(SnakeFluteLogic));
        // These distances are set on the logic components of the object built just above, which is
        // looked up through RegisterManager.Instance.
        Set(RegisterManager.Instance.GetComponent<MusicBandLogic>(), "m_MinDistanceForDance", 4f);
        Set(RegisterManager.Instance.GetComponent<SnakeFluteLogic>(), "m_MinDistanceForFlute", 3f);
        var edge = Obj("SelectorEdge", t); edge.transform.position = new Vector3(0, -3, 0);
        // The gravity manager gets the selector edge placed at world y -3.
        Add<GravityManager>(Obj("GravityManager", t), "m_SelectorEdgeTransform", edge.transform);
        Add<PhysicsButtons>(Obj("PhysicsButtons", t));
        var buttons = Obj("GameButtons", t);
        buttons.transform.position = new Vector3(-7, -4.3f, 0);
        // The selection button is kept in SelectionButton so tests can tap it by its world
        // position; its click circle has radius 0.5.
        SelectionButton = Obj("Selection", buttons.transform, typeof(SelectionButton)).transform;
        Add<PhysicsSingleCircle>(SelectionButton.gameObject, "m_BodyType", PhysicsBodyType.Click, "m_Radius", 0.5f);
        // The button animator gets the selection button plus two empty Up and Down markers under
        // GameButtons.
        Add<GameButtonsAnimator>(buttons, "m_Selection", SelectionButton,
            "m_Up", Obj("Up", buttons.transform).transform, "m_Down", Obj("Down", buttons.transform).transform);
        var ads = Obj("JalreTroControl", t);
        // Each object field of the control gets its own empty child object, and the init field
        // gets its component.
        Add<JalreTroControl>(ads, "alvitroInitad", Add<JalreTro.JalreTroInit>(Obj("Init", ads.transform)), "alvitroBannerAd", Obj("BannerAd", ads.transform),
            "alvitroRewardAd", Obj("RewardAd", ads.transform), "alvitroOpenAd", Obj("OpenAd", ads.transform),
            "alvitroInterstitalAD", Obj("InterstitialAd", ads.transform), "NetworkErrorGo", Obj("NetworkError", ads.transform),
            "RewardAdUI", Obj("RewardAdUI", ads.transform), "BannerAdUI", Obj("BannerAdUI", ads.transform));
        // An interstitial was shown a moment ago, so the panel's ad requests wait out their minute.
        PlayerPrefs.SetString("alvitroCountDownTime", ((int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds).ToString());
        // World is the parent of every character and item the helpers below create.
        World = Obj("GameWorld", t).transform;
        // The ground of the first floor, top at y -1, on the ground layer characters fall onto.
        var ground = Obj("Ground", World);
        ground.layer = TestWorld.Ground;
        // The ground spans x -20 to 20, so anything placed outside that range has nothing under
        // it.
        Add<PolygonCollider2D>(ground).points = new[] { new Vector2(-20, -10), new Vector2(20, -10), new Vector2(20, -1), new Vector2(-20, -1) };
        var selector = Obj("SelectorRoot", cam.transform);
        // The selector root hangs 5 below the camera rig and the panel another 2.2 below that.
        // Closed, the panel sits 7.2 below the rig, beyond the 5 units the view shows below the
        // camera; the first test expects local y 2 once it is open.
        selector.transform.localPosition = new Vector3(0, -5, 0);
        Panel = Obj("CharacterSelection", selector.transform).transform;
        Panel.localPosition = new Vector3(0, -2.2f, 0);
        // The panel's slide tween lasts 0.3 s and starts disabled.
        Add<TweenPositionY_NoOrder>(Panel.gameObject, "duration", 0.3f).enabled = false;
        // The panel has no dynamic rows and a close time of 5 s; the first test waits 5.5 s for it
        // to hide.
        Add<CharacterSelection>(Panel.gameObject, "m_DynamicRows", new DynamicCharSelectionBG[0], "m_CloseTime", 5f);
        Panel.gameObject.AddComponent<SelectorBehaviourModel>();
        var left = Obj("Left", Panel); left.transform.localPosition = new Vector3(-20, -1.9f, 0);
        var right = Obj("Right", Panel); right.transform.localPosition = new Vector3(20, -1.9f, 0);
        // The click capsule joins the Left and Right markers at local x -20 and 20, y -1.9, with
        // radius 1.2, so a press within 1.2 of that segment hits the panel.
        Add<PhysicsCapsule>(Panel.gameObject, "m_BodyType", PhysicsBodyType.Click, "m_Radius", 1.2f, "m_AObject", left, "m_BObject", right);
        // Both floors' dynamic objects use World, and the dragging folder carries a
        // DragObjectsSorter.
        Add<DestinationManager>(Obj("DestinationManager", t), "m_GameWorldRoot", World, "m_GameWorldTransform", World,
            "m_FloorDynamicObjects", new[] { World, World }, "m_CharacterSelectPanel", Panel, "m_DraggingFolder", Obj("Dragging", t, typeof(DragObjectsSorter)).transform);
        // The scene callback runs while the root is still inactive, so what it adds wakes together
        // with the managers.
        if (scene != null) scene(t);
        // Activating the root wakes every object created above in the same pass.
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// Set again by each Boot; anything built before Boot would use the previous level's
    /// transforms.
    /// </summary>
    public static Transform World, Panel;

    /// <summary>Places the character prefabs in the selection panel as CharacterPreparator placeholders.</summary>
    public static void Prepare(params GameObject[] prefabs)
    {
        // Placeholders sit one unit apart along the panel's x in argument order, so the first
        // prefab starts leftmost; Panel reads them back as characters 0 and 1.
        for (int i = 0; i < prefabs.Length; i++)
            Add<CharacterPreparator>(Obj("Preparator" + i, Panel), "m_Character", prefabs[i]).transform.localPosition = new Vector3(i, 0, 0);
    }

    public static Transform SelectionButton;

    /// <summary>A finger at a world point, through the screen as the phone reports it.</summary>
    public static void Touch(Vector3 world, TouchPhase phase, int finger = 0)
    {
        // The world point goes through the game camera to a screen point, as a phone would report
        // it. One step follows, so each phase gets its own frame.
        Input.SetTouch(finger, CameraControll.Instance.GetCamera().WorldToScreenPoint(world), phase);
        EngineHost.Step();
    }

    public static void Tap(Vector3 world)
    {
        // A tap is a Began frame and an Ended frame at the same point, with no Moved frame
        // between.
        Touch(world, TouchPhase.Began);
        Touch(world, TouchPhase.Ended);
    }

    /// <summary>Presses at from, slides to to over the given time, and lifts.</summary>
    public static void Drag(Vector3 from, Vector3 to, float seconds = 0.5f)
    {
        Touch(from, TouchPhase.Began);
        // There are seconds × 60 Moved frames; the default 0.5 s gives 30, at fractions 1/30
        // through 30/30, so the last Moved frame lands exactly on to. Below 1/60 s, n is 0 and no
        // Moved frame is sent.
        int n = (int)(seconds * 60);
        for (int i = 1; i <= n; i++) Touch(Vector3.Lerp(from, to, i / (float)n), TouchPhase.Moved);
        // A Stationary frame at the target comes before the lift, so the release frame carries no
        // movement.
        Touch(to, TouchPhase.Stationary);
        Touch(to, TouchPhase.Ended);
    }

    /// <summary>A mount point: the trigger and the holder body mounts are tested against.</summary>
    public static T Trigger<T>(string name, Transform parent, Vector3 local, float radius, params object[] fields) where T : CharacterTrigger
    {
        var go = Obj(name, parent);
        go.transform.localPosition = local;
        // The MountHolder circle is placed on the trigger's own object at the given local offset.
        Add<PhysicsSingleCircle>(go, "m_BodyType", PhysicsBodyType.MountHolder, "m_Radius", radius);
        return Add<T>(go, fields);
    }

    static CharacterTriggerHand Hand(Transform body, bool right)
    {
        // Arm objects are named RightArm3 or LeftArm3 and sit at x ±0.5, y 0.6 on the body, each
        // with an empty H1 child.
        var arm = Obj(right ? "RightArm3" : "LeftArm3", body);
        arm.transform.localPosition = new Vector3(right ? 0.5f : -0.5f, 0.6f, 0);
        Obj("H1", arm.transform);
        // The hand trigger sits at the arm's origin with radius 0.1 and is told which side it is
        // on.
        var hand = Trigger<CharacterTriggerHand>(right ? "RightTrigger" : "LeftTrigger", arm.transform, Vector3.zero, 0.1f, "m_RightHand", right);
        // The marker's Name is copied from the trigger object's name, RightTrigger or LeftTrigger.
        Add<DepartMarker>(hand.gameObject, "Name", hand.name);
        return hand;
    }

    public static DataSoundManager Sounds;

    /// <summary>A named sound of the given length in the sound table.</summary>
    public static void Sound(string name, float seconds)
    {
        // The clip is mono at 44100 Hz with 44100 × seconds samples, so its length is seconds; for
        // example, 2 s gives 88200 samples, like the smile clip in the face test.
        Sounds.m_Pick.Add(new CustomSound2 { m_SoundEnum = name, m_AudioClip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false) });
    }

    /// <summary>An item prefab: a dynamic object with the mount T, clickable and with a mount body.</summary>
    public static GameObject Item<T>(string name, Type model, params object[] fields) where T : Mount
    {
        var go = EngineHost.CreatePrefab(name);
        // The item gets a DynamicObject with a fresh, empty parameter asset and a DynamicPosition,
        // like the character prefab.
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<DynamicPosition>();
        go.AddComponent(model);
        var click = Obj("Click", go.transform);
        // The click circle sits 0.1 toward the camera, radius 0.4, with the item root as its root.
        click.transform.localPosition = new Vector3(0, 0, -0.1f);
        Add<PhysicsSingleCircle>(click, "m_BodyType", PhysicsBodyType.Click, "m_Root", go, "m_Radius", 0.4f);
        Add<PhysicsSingleCircle>(Obj("MountBody", go.transform), "m_BodyType", PhysicsBodyType.Mount, "m_Root", go, "m_Radius", 0.4f);
        // Defaults for sound, emotion and effect come first, and the caller's pairs are appended
        // after them.
        var all = new List<object> { "m_Sound", new SoundType(CastleSounds.Null), "m_Emotion", ExpressionType.Neutral_NoSound, "m_Effect", ParticleType.Null };
        all.AddRange(fields);
        Add<T>(go, all.ToArray());
        return go;
    }

    /// <summary>Creates an item in the world from its prefab, as the object creators do.</summary>
    public static GameObject Spawn(GameObject prefab, Vector3 position)
    {
        // The created object is instantiated at scale 1 and then reparented to World with its
        // world position kept.
        var go = ObjectInstanceCreator.StaticCreateObject(prefab, position, Quaternion.identity, 1f);
        go.transform.SetParent(World, true);
        return go;
    }

    public static Sprite Art(string name)
    {
        // A blank 4 by 4 sprite with a centred pivot; only its name matters, since tests check
        // which art a renderer got by reading sprite.name.
        var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>A head template: trigger and face parts the character copies onto its head bone, the mouth with
    /// its expression clips, and the eyes (open, closed).</summary>
    public static GameObject Head(string name = "GirlHead")
    {
        var head = EngineHost.CreatePrefab(name);
        foreach (var n in new[] { "NormalHead", "Hairs" }) Obj(n, head.transform);
        // The hat marker under NormalHead sits at y 0.5, the same height as the hat trigger's
        // centre.
        Obj("Hat11Marker", head.transform.Find("NormalHead")).transform.localPosition = new Vector3(0, 0.5f, 0);
        Trigger<HatTrigger>("HatTrigger", head.transform, new Vector3(0, 0.5f, 0), 0.4f);
        Trigger<CharacterFaceTrigger>("FaceTrigger", head.transform, new Vector3(0, 0.1f, 0), 0.3f);
        var markers = Obj("EyesMarkers", head.transform);
        Add<EyesMarker>(Obj("Left", markers.transform), "Name", EyesMarkerType.Left).transform.localPosition = new Vector3(-0.2f, 0.1f, 0);
        Add<EyesMarker>(Obj("Right", markers.transform), "Name", EyesMarkerType.Right).transform.localPosition = new Vector3(0.2f, 0.1f, 0);
        var mouth = Obj("Mouth", head.transform);
        var anim = Obj("MouthAnimation", mouth.transform).AddComponent<Animation>();
        // Each clip is 0.5 s long, loops, and is added under its own name, so tests can ask
        // IsPlaying with that name.
        foreach (var c in new[] { "Neutral", "Smile", "Open", "Laugh", "Wow", "Mad", "Drink", "Eat", "Talk" }) anim.AddClip(new AnimationClip(c, 0.5f) { wrapMode = WrapMode.Loop }, c);
        // The mouth is inactive in the template; the face test expects a Neutral clip playing on
        // the character's copy.
        mouth.SetActive(false);
        var eyes = Obj("Eyes", head.transform);
        // Open is child 0 and Closed is child 1, the indexes the blink check in the face test
        // reads.
        Obj("Open", eyes.transform); Obj("Closed", eyes.transform);
        Add<CharacterHead>(head);
        return head;
    }

    /// <summary>A character prefab (the rig CharacterScelet names, its behaviour, decisions, animator and face),
    /// instantiated into the world as ObjectInstanceCreator does.</summary>
    public static Character Girl(Vector3 position, DataCharacter data = null, bool dwarf = false, string name = "Girl", bool decisions = true)
    {
        // Without data, a default table with its own head template is made, so each call gets a
        // separate prefab and data asset.
        var go = Prefab(data ?? Data(), dwarf, name, decisions);
        var c = ObjectInstanceCreator.StaticCreateObject(go, position, Quaternion.identity, 1f);
        c.transform.SetParent(World, true);
        return c.GetComponent<Character>();
    }

    public static DataCharacter Data(GameObject head = null, AudioClip smileSound = null)
    {
        var d = ScriptableObject.CreateInstance<DataCharacter>();
        d.m_BodyColor = Color.red;
        d.m_Hand = Art("Hand"); d.m_Foot = Art("Foot"); d.m_DwarfHand = Art("DwarfHand"); d.m_DwarfFoot = Art("DwarfFoot");
        d.m_HeadObject = head ?? Head();
        // The sound list has 16 slots indexed by casting an ExpressionType; only Smile is filled,
        // and only when a clip is given, so the other slots stay null.
        d.m_EmotionSound = new SoundList[16];
        if (smileSound != null) { d.m_EmotionSound[(int)ExpressionType.Smile] = new SoundList(); d.m_EmotionSound[(int)ExpressionType.Smile].m_Sounds.Add(smileSound); }
        return d;
    }

    public static GameObject Prefab(DataCharacter data, bool dwarf = false, string name = "Girl", bool decisions = true)
    {
        var go = EngineHost.CreatePrefab(name);
        var model = Obj("Model", Obj("Scaler", go.transform).transform);
        var animator = model.AddComponent<Animator>();
        Obj("TopTransform", model.transform).transform.localPosition = new Vector3(0, 1.5f, 0);
        var body = Obj("Body1", model.transform);
        // The chain Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1 is the path HeadBone in the
        // tests walks; renaming a level breaks that lookup.
        var spine3 = Obj("Spine3", Obj("Spine2", Obj("Spine1", body.transform).transform).transform);
        Obj("Head 1", spine3.transform);
        var scelet = go.AddComponent<CharacterScelet>();
        foreach (var limb in new[] { "m_LegR1", "m_LegR2", "m_LegR3", "m_LegL1", "m_LegL2", "m_LegL3", "m_ArmL1", "m_ArmL2", "m_ArmLHand",
            "m_ArmR1", "m_ArmR2", "m_ArmRHand" })
            Set(scelet, limb, Obj(limb.Substring(2), body.transform, typeof(SpriteRenderer)).transform);
        scelet.m_Skirt = Obj("Skirt", model.transform).transform;
        // The bone fields point at the same transforms as the first arm and leg segments.
        scelet.m_ArmL1_Bone = scelet.m_ArmL1; scelet.m_ArmR1_Bone = scelet.m_ArmR1; scelet.m_LegL1_Bone = scelet.m_LegL1; scelet.m_LegR1_Bone = scelet.m_LegR1;
        scelet.m_Model = model.transform;
        // The body trigger is 0.8 up on the body with radius 0.6; the hands are built by Hand,
        // right first.
        scelet.m_BodyTrigger = Trigger<CharacterTriggerBody>("BodyTrigger", body.transform, new Vector3(0, 0.8f, 0), 0.6f);
        scelet.m_RightTrigger = Hand(body.transform, true);
        scelet.m_LeftTrigger = Hand(body.transform, false);
        Trigger<CharacterNeckleTrigger>("NeckTrigger", spine3.transform, new Vector3(0, 1.1f, 0), 0.3f);
        Trigger<CharacterLegTrigger>("LegTrigger", body.transform, new Vector3(0.2f, 0.2f, 0), 0.3f, "m_LegWidth", 1.4f);
        go.AddComponent<CharacterTriggerAnimationCenter>();
        // A dwarf gets CharacterDwarf with the skeleton set explicitly; every other character gets
        // a plain Character. Both read the same data asset.
        if (dwarf)
            Add<CharacterDwarf>(go, "m_ParameterObject", data, "m_Scelet", scelet);
        else
            Add<Character>(go, "m_ParameterObject", data);
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<CharacterBehaviourModel>();
        // Decisions can be left out; the expression test reaches an emote decision through
        // BehaviourDecisionBase, which needs this component.
        if (decisions) go.AddComponent<CharacterBehaviourDecision>();
        // The character animator drives the Animator on Model, the one tests read layer weights
        // and floats from.
        Add<CharacterAnimator>(go, "m_Animator", animator);
        go.AddComponent<CharacterEmotions>();
        go.AddComponent<CharacterEyes>();
        go.AddComponent<CharacterSound>();
        Add<FlipObjectDragger>(go, "m_Model", model.transform);
        go.AddComponent<ObjectBottom>();
        go.AddComponent<DynamicPosition>();
        // The snapper gets a fresh parameter asset, and the keyframe holder is wired to that same
        // snapper.
        var snapper = Add<CharacterSnapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        Add<SnapperHolderKeyframes>(go, "m_Snapper", snapper);
        go.AddComponent<CharacterSelectificator>();
        var click = Obj("Click", go.transform);
        // Three bodies on the root: click radius 0.6, snapper 0.5 and selection 0.6, each with the
        // character root as its root.
        Add<PhysicsSingleCircle>(click, "m_BodyType", PhysicsBodyType.Click, "m_Root", go, "m_Radius", 0.6f);
        Add<PhysicsSingleCircle>(Obj("SnapperBody", go.transform), "m_BodyType", PhysicsBodyType.Snapper, "m_Root", go, "m_Radius", 0.5f);
        Add<PhysicsSelectionBody>(Obj("Selection", go.transform), "m_BodyType", PhysicsBodyType.Click, "m_Root", go, "m_Radius", 0.6f);
        var sparkles = Obj("Sparkles", go.transform).AddComponent<ParticleSystem>();
        // Only the Sparkles system is handed to the selectificator; Zzz has its own ParticleSystem
        // that it does not hold.
        Add<ParticlesSelectificator>(go, "m_Systems", new List<ParticleSystem> { sparkles });
        var zzz = Obj("Zzz", go.transform);
        // The MeshRenderer is the renderer the expression test watches to see Zzz shown or hidden.
        zzz.AddComponent<ParticleSystem>(); zzz.AddComponent<MeshRenderer>();
        zzz.AddComponent<CharacterZzz>();
        return go;
    }
}

public class CharacterTests
{
    /// <summary>
    /// Follows the bone path built by Prefab and returns null if that hierarchy changes.
    /// </summary>
    static Transform HeadBone(Character c) { return c.transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1"); }

    /// <summary>
    /// Both characters get the same GUI width, 1.5 by default, which sets how much of the row each
    /// one takes.
    /// </summary>
    static CharacterSelection Panel(out Character girl, out Character boy, float width = 1.5f)
    {
        CharWorld.Boot(t =>
        {
            var girlData = CharWorld.Data(); girlData.m_WidthInGUI = width;
            var boyData = CharWorld.Data(); boyData.m_WidthInGUI = width;
            CharWorld.Prepare(CharWorld.Prefab(girlData, false, "Girl"), CharWorld.Prefab(boyData, false, "Boy"));
        });
        // One step after Boot lets the placeholders turn into characters before they are read back
        // by index.
        EngineHost.Step();
        var sel = CharacterSelection.Instance;
        CharWorld.NoErrors();
        girl = (Character)sel.GetCharacters()[0];
        boy = (Character)sel.GetCharacters()[1];
        return sel;
    }

    static bool Registered(CharacterBase c)
    {
        // True only when the registrator holds this very instance under its DynamicObject id.
        return RegisterManager.Instance.GetComponent<InGameCharactersRegistrator>().GetObjectByKey(c.GetComponent<DynamicObject>().GetId()) == c;
    }

    [Fact]
    public void J12_CharacterPanel_ButtonOpensIt_CharacterDraggedOutAndBack_ClosesItself_ReopensWithTheSparklesPaused()
    {
        var sel = Panel(out var girl, out var boy);
        var sparkles = girl.GetComponentInChildren<ParticleSystem>();
        Assert.False(sel.IsOpened());

        // The tap goes through the touch path onto the button's click circle, not through a direct
        // call.
        CharWorld.Tap(CharWorld.SelectionButton.position);
        EngineHost.Run(0.5f);
        Assert.True(sel.IsOpened());
        // Open, the panel has moved from local y -2.2 up to 2.
        Assert.Equal(2f, sel.transform.localPosition.y, 3);
        Assert.Same(sel.transform, girl.transform.parent);
        Assert.True(girl.transform.position.x < boy.transform.position.x);
        // Inside the panel she is parented to it, left of the boy by placeholder order,
        // unregistered, and her sparkles are paused.
        Assert.True(girl.IsInGui() && !Registered(girl) && sparkles.isPaused);

        // A pull upwards takes the girl out of the panel: she lands on the ground at full size and joins the game.
        CharWorld.Drag(girl.transform.position, new Vector3(girl.transform.position.x, 1, 0));
        EngineHost.Run(1);
        Assert.Equal(new CharacterBase[] { boy }, sel.GetCharacters());
        Assert.False(girl.IsInGui());
        Assert.Equal("IdleGround", girl.GetComponent<BehaviourModelBase>().GetCurModelType());
        // She lands on the ground's top at y -1.
        Assert.Equal(-1f, girl.transform.position.y, 2);
        Assert.Equal(Vector3.one, girl.transform.localScale);
        Assert.True(Registered(girl) && sparkles.isPlaying);

        // Dragged back down, left of the boy, she takes the first slot again.
        CharWorld.Drag(girl.transform.position, new Vector3(0, -4.5f, 0));
        EngineHost.Run(1);
        // The target y -4.5 lies 0.4 below the capsule's axis (panel local -1.9 under the open
        // panel), inside its radius of 1.2, so she is dropped into the panel. Being left of the
        // boy, she becomes index 0.
        Assert.Equal(new CharacterBase[] { girl, boy }, sel.GetCharacters());
        Assert.Equal("Selector", girl.GetComponent<BehaviourModelBase>().GetCurModelType());
        Assert.Same(sel.transform, girl.transform.parent);
        Assert.True(girl.IsInGui() && !Registered(girl) && sparkles.isPaused);

        // Left alone for its close time, the panel slides away and hides.
        EngineHost.Run(5.5f);
        Assert.False(sel.IsOpened());
        Assert.False(sel.gameObject.activeSelf);

        // Opened again, the girl's sparkles are paused anew as the panel wakes, and stay so.
        CharWorld.Tap(CharWorld.SelectionButton.position);
        EngineHost.Run(0.5f);
        Assert.True(sel.IsOpened() && sparkles.isPaused);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J12_PanelOrder_SavedAndRestoredWithScrollOffset()
    {
        // A GUI width of 12 for each character makes the row longer than the screen, so it can
        // scroll.
        var sel = Panel(out var girl, out var boy, 12f);
        sel.TogglePanel();
        EngineHost.Run(0.5f);
        // A flick scrolls on with its momentum up to the end of the row (24.8 wide on a 17.8 wide screen).
        sel.WindowDisplace(2f, true);
        EngineHost.Run(1f);
        var saved = (CharacterSelectionMicroSaveData)sel.GetState();
        Assert.Equal(new[] { girl.GetComponent<DynamicObject>().GetId(), boy.GetComponent<DynamicObject>().GetId() }, saved.Characters);
        // Scrolling stops where the row's end meets the screen's right edge: 24.8 - 2 × 5 ×
        // 1920/1080 ≈ 24.8 - 17.78 = 7.02.
        Assert.Equal(24.8f - 2 * 5 * 1920 / 1080f, saved.WindowPosition, 3);

        // Restored in the opposite order: the panel keeps the saved order, closed, scrolled where it was.
        sel.ResetState();
        // Reversing the id list in the saved data checks that ApplyState follows the saved order
        // rather than the panel's current one.
        saved.Characters.Reverse();
        sel.ApplyState(saved);
        EngineHost.Step();
        Assert.Equal(new CharacterBase[] { boy, girl }, sel.GetCharacters());
        Assert.False(sel.IsOpened());
        Assert.Equal("Selector", boy.GetComponent<BehaviourModelBase>().GetCurModelType());
        // The scroll offset comes back as saved, even with the panel closed.
        Assert.Equal(saved.WindowPosition, sel.GetWindowPosition(), 3);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J12_ItemStripPanel_SlidesOpenAndClosesItselfWhenLeftAlone()
    {
        Transform panel = null;
        CharWorld.Boot(t =>
        {
            var strip = CharWorld.Obj("Strip", t);
            panel = CharWorld.Obj("Panel", strip.transform).transform;
            panel.localPosition = new Vector3(0, -2, 0);
            CharWorld.Add<UniversalSelectorPanelTween>(CharWorld.Obj("Tween", strip.transform), "m_Panel", panel,
                "m_ShowPosition", new Vector3(0, 2, 0), "m_HidePosition", new Vector3(0, -2, 0));
            // The strip closes 2 s after it opens.
            CharWorld.Add<UniversalSelectorBase>(strip, "m_CloseTime", 2f);
        });
        EngineHost.Step();
        var selector = panel.GetComponentInParent<UniversalSelectorBase>();

        selector.OpenPanel();
        EngineHost.Run(0.5f);
        Assert.True(selector.IsOpened());
        // Halfway through the slide, the panel is somewhere between the hide and show heights.
        Assert.InRange(panel.localPosition.y, -1.5f, 1.5f);
        EngineHost.Run(0.6f);
        Assert.Equal(2f, panel.localPosition.y, 3);

        // 2.1 s have now passed since OpenPanel, just past the 2 s close time.
        EngineHost.Run(1f);
        Assert.False(selector.IsOpened());
        EngineHost.Run(1.1f);
        // After another 1.1 s the slide back down has finished at the hide position.
        Assert.Equal(-2f, panel.localPosition.y, 3);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J13_CharacterInit_DressesRigAndHeadThenBlinksAndSmilesWithSound()
    {
        CharWorld.Boot();
        // 88200 samples at 44100 Hz is a 2 s clip.
        var smile = AudioClip.Create("GirlSmile", 88200, 1, 44100, false);
        var girl = CharWorld.Girl(new Vector3(1, 0, 0), CharWorld.Data(null, smile));
        CharWorld.Set(girl.GetComponent<CharacterSound>(), "m_InitialPitch", 2f);
        EngineHost.Step();

        var s = girl.GetComponent<CharacterScelet>();
        Assert.Equal("Hand", s.m_ArmLHand.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Foot", s.m_LegR3.GetComponent<SpriteRenderer>().sprite.name);
        // The limbs take the data's Hand and Foot art and its red body colour.
        Assert.Equal(Color.red, s.m_LegL1.GetComponent<SpriteRenderer>().color);
        var head = HeadBone(girl);
        foreach (var part in new[] { "HatTrigger", "FaceTrigger", "Mouth", "Eyes", "Hairs" })
            Assert.NotNull(head.Find(part + "(Clone)"));
        var mouth = head.GetComponentInChildren<Animation>();
        Assert.True(mouth.IsPlaying("Neutral"));

        // Blink: the closed eyes show for a moment and the open ones come back.
        var eyes = head.Find("Eyes(Clone)");
        bool closed = false, reopened = false;
        // Over 480 steps, closed is set once child 1 shows, and reopened only when child 0 shows
        // after that.
        for (int i = 0; i < 60 * 8; i++)
        {
            EngineHost.Step();
            if (eyes.GetChild(1).gameObject.activeSelf) closed = true;
            else if (closed && eyes.GetChild(0).gameObject.activeSelf) reopened = true;
        }
        Assert.True(closed && reopened);

        // A smile plays its clip and sound, lasts as long as the sound really plays (2 s at pitch 2) and returns to neutral.
        float length = girl.GetComponent<CharacterEmotions>().PlayExpression(ExpressionType.Smile);
        Assert.True(mouth.IsPlaying("Smile"));
        // The 2 s clip played at pitch 2 lasts 1 s, so that is the expression's length; 1.1 s
        // later the face is back to Neutral.
        Assert.Equal(1f, length, 3);
        EngineHost.Run(1.1f);
        Assert.True(mouth.IsPlaying("Neutral"));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J13_CharacterLook_DwarfGetsDwarfArt_UnreplacedLimbsKeepTheirs()
    {
        CharWorld.Boot();
        // Passing null data makes Girl build default data, which includes the dwarf art.
        var dwarf = CharWorld.Girl(new Vector3(-2, 0, 0), null, true, "Dwarf");
        var plain = CharWorld.Data();
        plain.m_ReplaceHandsAndFoots = false;
        var keeper = CharWorld.Girl(new Vector3(2, 0, 0), plain, false, "Keeper");
        EngineHost.Run(0.1f);

        var s = dwarf.GetComponent<CharacterScelet>();
        Assert.Equal("DwarfHand", s.m_ArmRHand.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("DwarfFoot", s.m_LegL3.GetComponent<SpriteRenderer>().sprite.name);
        // A dwarf's animator has layer 3 at full weight.
        Assert.Equal(1f, dwarf.GetComponentInChildren<Animator>().GetLayerWeight(3));

        var k = keeper.GetComponent<CharacterScelet>();
        // With replacement off, hand sprites stay unset and the limbs keep the renderer's default
        // white, not the red body colour; the head is still copied.
        Assert.Null(k.m_ArmRHand.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Color.white, k.m_LegL1.GetComponent<SpriteRenderer>().color);
        Assert.NotNull(HeadBone(keeper).Find("Mouth(Clone)"));
        CharWorld.NoErrors();
    }

    [Fact]
    public void J13_Expressions_CooldownBusyDelayedAndSleepingZzz()
    {
        CharWorld.Boot();
        var girl = CharWorld.Girl(Vector3.zero);
        EngineHost.Step();
        var face = girl.GetComponent<CharacterEmotions>();
        var mouth = HeadBone(girl).GetComponentInChildren<Animation>();

        // The same expression may come back only after 10 s; the everyday ones never wait.
        Assert.True(face.PlayExpression(ExpressionType.Smile) > 0f);
        EngineHost.Run(2f);
        // At 2 s the same Smile is refused and returns 0, while Open is still accepted.
        Assert.Equal(0f, face.PlayExpression(ExpressionType.Smile));
        Assert.True(face.PlayExpression(ExpressionType.Open) > 0f);
        EngineHost.Run(9f);
        // Now 11 s after the first Smile, past the 10 s cooldown, so it is accepted.
        Assert.True(face.PlayExpression(ExpressionType.Smile) > 0f);

        // While an emote decision holds the face, requests are refused.
        var emote = girl.GetComponent<BehaviourDecisionBase>().Get<EmoteDecisionType>();
        emote.SetOn(true);
        // While the emote decision is on, Laugh returns 0 and the mouth stays Neutral.
        EngineHost.Run(2f);
        Assert.Equal(0f, face.PlayExpression(ExpressionType.Laugh));
        Assert.True(mouth.IsPlaying("Neutral"));
        emote.SetOn(false);

        // A delayed expression shows the default face first.
        face.PlayExpressionDelayed(ExpressionType.Mad, 0.3f);
        Assert.True(mouth.IsPlaying("Neutral"));
        EngineHost.Run(0.4f);
        // 0.4 s is past the 0.3 s delay, so Mad is now playing.
        Assert.True(mouth.IsPlaying("Mad"));

        // Zzz starts hidden, shows when switched on and fades out 3 s after being switched off.
        var zzz = girl.GetComponentInChildren<CharacterZzz>();
        var zzzRenderer = zzz.GetComponent<Renderer>();
        Assert.False(zzzRenderer.enabled);
        zzz.Enable(true);
        Assert.True(zzzRenderer.enabled);
        zzz.Enable(false);
        EngineHost.Run(2f);
        // 2 s after Zzz is switched off it still shows; by 3.2 s, past the 3 s fade, it is hidden.
        Assert.True(zzzRenderer.enabled);
        EngineHost.Run(1.2f);
        Assert.False(zzzRenderer.enabled);
        CharWorld.NoErrors();
    }

    [Fact]
    public void J12_DraggedAgainAfterAFall_TheShakeIsMeasuredFromTheNewTouch()
    {
        CharWorld.Boot();
        var prefab = CharWorld.Prefab(CharWorld.Data());
        // The dragger is added to the prefab before instantiation, so the spawned character has it
        // from the start.
        prefab.AddComponent<CharacterDragger>();
        var girl = ObjectInstanceCreator.StaticCreateObject(prefab, new Vector3(0, -1, 0), Quaternion.identity, 1f);
        girl.transform.SetParent(CharWorld.World, true);
        // She is spawned on the ground top at y -1 and given 1 s to settle.
        EngineHost.Run(1f);
        var animator = girl.GetComponentInChildren<Animator>();

        // Lifted and let go in the air, she falls back to the ground.
        CharWorld.Drag(new Vector3(0, -0.5f, 0), new Vector3(0, 4, 0));
        EngineHost.Run(2f);
        Assert.Equal(-1f, girl.transform.position.y, 2);

        // Held still where she landed, she is not shaken by the fall that came between the two drags.
        CharWorld.Touch(new Vector3(0, -0.5f, 0), TouchPhase.Began);
        for (int i = 0; i < 5; i++) CharWorld.Touch(new Vector3(0, -0.5f, 0), TouchPhase.Stationary);
        // After five stationary frames at the landing point, DragY is still 0, so the fall between
        // the drags was not counted as drag motion.
        Assert.Equal(0f, animator.GetFloat("DragY"), 3);
        CharWorld.Touch(new Vector3(0, -0.5f, 0), TouchPhase.Ended);
        CharWorld.NoErrors();
    }
}
