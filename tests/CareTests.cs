// Jobs J16 (dress a character) and J17 (bath and grooming), and the world the care and food tests share:
// the managers a level's scene holds, a ground to drop on, and touches mapped through the world camera.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The managers of a level scene, built as the scene file would hold them (inspector fields by name).</summary>
internal static class CareWorld
{
    /// <summary>
    /// The world camera of the level built last; Managers assigns it on every Build and Touch maps
    /// each world point through it, so no touch can be sent before Build has run.
    /// </summary>
    public static Camera Camera;

    /// <summary>Loads a level scene holding the managers and what content builds, and runs its first frame.</summary>
    public static void Build(Action content = null)
    {
        // Boots the host, registers a "Level" scene factory, loads that scene and steps one frame.
        // Objects made by content therefore exist, and have had a first frame, by the time Build
        // returns.
        TestHost.Boot();
        // Content runs after Managers inside the same factory, so anything it builds can already
        // find the managers, the ground and the camera.
        EngineHost.RegisterScene("Level", () => { Managers(); content?.Invoke(); });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
        EngineHost.Step();
    }

    /// <summary>
    /// Components get their inspector fields as alternating name/value pairs through Add. All
    /// managers hang under one "App" root, and the ground is a separate root.
    /// </summary>
    static void Managers()
    {
        // Names the Ground layer so that lookups of "Ground" resolve to TestWorld.Ground; the
        // ground polygon at the end of this method is put on that layer.
        LayerMask.SetLayerName(TestWorld.Ground, "Ground");
        var app = Add<App>(Obj("App"), "FrameControl", true);
        var t = app.transform;
        var reg = Obj("RegisterManager", t);
        // All eight registrator components share the single "RegisterManager" object under App.
        foreach (var c in new[] { typeof(RegisterManager), typeof(AllObjectsRegistrator), typeof(DynamicObjectsRegistrator), typeof(DragObjectsRegistrator),
            typeof(ZetArrangerRegistrator), typeof(StaticObjectsRegistrator), typeof(PlacementModelsRegistrator), typeof(InGameCharactersRegistrator) })
            reg.AddComponent(c);
        var physics = Obj("PhysicsBroadphase", t);
        // The broadphase bounds run from -50 to 50 on both axes, split 20 ways, so each cell is
        // 100 / 20 = 5 units square. The ground, from x -40 to 40, and every test object lie
        // inside it.
        Add<PhysicsBroadphase>(physics, "Min", Obj("Min", physics.transform, new Vector3(-50, -50)).transform,
            "Max", Obj("Max", physics.transform, new Vector3(50, 50)).transform, "DivisionsX", 20, "DivisionsY", 20);
        // The sound data is a fresh empty asset, and the AudioShot prefab carries only an
        // AudioSource.
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", ScriptableObject.CreateInstance<DataSoundManager>(), "m_AudioShot", Prefab("AudioShot", typeof(AudioSource)));
        var particles = ScriptableObject.CreateInstance<DataParticleManager>();
        var effect = Prefab("Effect", typeof(ParticleSystem));
        // Every ParticleType value gets an entry, and all of them point at one shared "Effect"
        // prefab, so a lookup by any particle type finds a prefab.
        foreach (ParticleType p in Enum.GetValues(typeof(ParticleType))) particles.m_Particles.Add(new EffectData { m_EffectType = p, m_Prefab = effect });
        Add<ParticleManager>(Obj("ParticleManager", t), "m_Parameters", particles);
        // Each of these managers gets its own child of App, named after its type.
        foreach (var c in new[] { typeof(FrameManager), typeof(AdvancedTime), typeof(PhysicsButtons), typeof(InputProcess), typeof(AchievementManager) })
            Obj(c.Name, t).AddComponent(c);
        // Spot art: one entry per spot type, all cut from the spot texture.
        var putos = Obj("PutosManager", t);
        // PutosManager sits on the same object as the per-type entities added next.
        putos.AddComponent<PutosManager>();
        // One PutosManagerEntity per spot type, each with the shared SpotSprite and a fixed scale,
        // since the minimum and maximum are both 1.
        foreach (PutosSpriteType p in Enum.GetValues(typeof(PutosSpriteType)))
            Add<PutosManagerEntity>(putos, "m_Type", p, "m_Emotion", ExpressionType.Wow, "m_Sprites", new[] { SpotSprite }, "m_MinScale", 1f, "m_MaxScale", 1f);
        Add<HintsManager>(Obj("HintsManager", t), "m_Interval", 3, "m_MaxCount", 2);
        var dragging = Obj("Dragging", t);
        dragging.AddComponent<DragObjectsSorter>();
        // The dragging folder is the same object that carries DragObjectsSorter, and one floor
        // transform, Floor0, is listed.
        Add<DestinationManager>(Obj("DestinationManager", t), "m_DraggingFolder", dragging.transform, "m_FloorDynamicObjects", new[] { Obj("Floor0", t).transform });
        Add<GravityManager>(Obj("GravityManager", t), "m_SelectorEdgeTransform", Obj("SelectorEdge", t).transform);
        var cameraControl = Obj("CameraControll", t);
        // The camera is a child at z = -50, so it faces the objects at z = 0 along Unity's default
        // forward axis. Orthographic size 10 makes the view 20 units tall, centred on the origin,
        // which covers the few units around the origin where the tests place things.
        Camera = Add<Camera>(Obj("Camera", cameraControl.transform, new Vector3(0, 0, -50)), "orthographic", true, "orthographicSize", 10f);
        // The floor rectangle spans x -40 to 40 and y -20 to 20, matching the ground's width.
        Add<CameraFloorer>(cameraControl, "m_FloorRects", new List<Rect> { new Rect(-40, -20, 80, 40) });
        // The refresh lists are given as empty arrays rather than left null.
        Add<CameraControll>(cameraControl, "m_Camera", Camera, "m_MomentalAutoRefreshTransforms", new Transform[0], "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        // The ground: a wide polygon on the Ground layer with its top at y = 0.
        var ground = Obj("Ground");
        // The layer must be set before the collider is added, so that the collider is on Ground
        // from its first frame.
        ground.layer = TestWorld.Ground;
        // The corners go (-40,-2), (40,-2), (40,0), (-40,0): a box 80 wide and 2 tall whose top
        // edge is y = 0, which is where dropped items land.
        ground.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-40, -2), new Vector2(40, -2), new Vector2(40, 0), new Vector2(-40, 0) };
    }

    public static void NoErrors() => TestHost.NoErrors();

    /// <summary>
    /// A single 32×32 sprite with its pivot at the centre, created once for the static class. Every
    /// spot renderer and every PutosManagerEntity shares it.
    /// </summary>
    public static readonly Sprite SpotSprite = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));

    /// <summary>Makes a character bathable as the bath prefabs are: spots (Putos) on the body, BubblesEffect,
    /// WetEffect over a StaticInteraction circle, and a DynamicInteraction body that tools touch.</summary>
    public static BubblesEffect Bathable(Component character, int spots = 2)
    {
        var go = character.gameObject;
        // Spot i sits at local (0.2·i, 0.5 + 0.3·i). With the default of 2, Putos0 is at (0, 0.5)
        // and Putos1 at (0.2, 0.8), so each later spot is higher; the spots test relies on spot 1
        // being on top.
        for (int i = 0; i < spots; i++)
            Add<SpriteRenderer>(Obj("Putos" + i, go.transform, new Vector3(0.2f * i, 0.5f + 0.3f * i)), "sprite", SpotSprite).gameObject.AddComponent<Putos>();
        // The "Skin" child holds a radius-1 DynamicInteraction body centred on the character's
        // root, for tools to touch.
        Body(go, PhysicsBodyType.DynamicInteraction, 1f, "Skin");
        // WetEffect is given an empty array of important bodies rather than null.
        Add<WetEffect>(go, "m_ImportantBodies", new PhysicsBody[0]);
        // BubblesEffect is added last, after the spots exist under the character.
        return go.AddComponent<BubblesEffect>();
    }

    public static int Spots(BubblesEffect b, PutosSpriteType type = PutosSpriteType.Putos)
    {
        // Only spots whose current sprite type matches are counted. GetComponentsInChildren
        // without includeInactive also skips inactive objects, so a spot whose object has been
        // switched off is not counted.
        int n = 0;
        foreach (var p in b.GetComponentsInChildren<Putos>()) if (p.GetSpriteType() == type) n++;
        return n;
    }

    /// <summary>A dragged tool (soap, sponge, towel...): an item with a DynamicInteraction body and the tool component.</summary>
    public static T Tool<T>(string name, Vector3 position, params object[] fields) where T : Component
    {
        // A tool is a full draggable Item, with its radius-0.5 Click body, plus a radius-0.4
        // "Tool" interaction body.
        var go = Item(name, position);
        Body(go, PhysicsBodyType.DynamicInteraction, 0.4f, "Tool");
        // m_Sound is appended after the caller's pairs and built from the name, so "Soap" gets
        // "SoapLoop".
        var all = new List<object>(fields) { "m_Sound", new SoundType(name + "Loop") };
        return Add<T>(go, all.ToArray());
    }

    /// <summary>Runs frames for a number of seconds (doing each while it runs) and tells whether the face showed the expression.</summary>
    public static bool Saw(Component character, string face, float seconds, Action each = null)
    {
        bool seen = false;
        // Steps by 1/60 s until t reaches seconds: 0.5 s gives about 30 frames, and float
        // accumulation can add one more. When each is given it must advance the frame itself, as
        // Touch does. The face is read after every frame, so an expression seen at any frame
        // counts even if it has ended by the last.
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (each != null) each(); else EngineHost.Step();
            seen |= Face(character) == face;
        }
        return seen;
    }

    // ---- objects ----
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        // The parent is set with worldPositionStays false and position is written as
        // localPosition, so position is relative to the parent; with no parent it is a world
        // position.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject Prefab(string name, params Type[] components) => Scenes.Prefab(name, components);
    /// <summary>
    /// The fields array holds alternating name/value pairs, as every call in this file passes them.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component => TestHost.Add<T>(go, fields);
    public static T Asset<T>(params object[] fields) where T : ScriptableObject => TestHost.With(ScriptableObject.CreateInstance<T>(), fields);
    public static void Set(object target, string name, object value) => Scenes.Set(target, name, value);
    public static object Get(object target, string name) => TestHost.Get<object>(target, name);

    /// <summary>A circle body of the given type and radius on a new child (or on go itself when child is null); its root is go.</summary>
    public static PhysicsSingleCircle Body(GameObject go, PhysicsBodyType type, float radius, string child = "Body", Vector3 offset = default)
    {
        // With a null child the body goes on go itself; otherwise it goes on a new named child at
        // offset. m_Root is always go, so a hit on any child body resolves to the owner.
        var host = child == null ? go : Obj(child, go.transform, offset);
        return Add<PhysicsSingleCircle>(host, "m_BodyType", type, "m_Radius", radius, "m_Root", go);
    }

    /// <summary>A draggable item as the game's prefabs hold one: dynamic object, behaviour model, depth position, a click body.</summary>
    public static GameObject Item(string name, Vector3 position, string tag = "Untagged")
    {
        // Items are created as roots at a world position.
        var go = Obj(name, null, position);
        go.tag = tag;
        // Each item gets its own fresh DataDynamicObject asset.
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<StandardDynamicBehaviourModel>();
        go.AddComponent<DynamicPosition>();
        // The radius-0.5 Click body lives on a child named "Click"; ClothesItem finds that child
        // by name and moves it.
        Body(go, PhysicsBodyType.Click, 0.5f, "Click");
        return go;
    }

    // ---- characters ----
    static readonly string[] Bones = {
        "Scaler/Model/TopTransform", "Scaler/Model/Body0", "Scaler/Model/Skirt", "Scaler/Model/Body1/SkirtBody",
        "Scaler/Model/Body1/BodySprite/BodySpriteRoot/GameObject", "Scaler/Model/Body1/BodySprite2",
        "Scaler/Model/Body1/Spine1/Spine2/BodyCoat/BodyCoatSprite", "Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1" };

    /// <summary>The Character prefab: skeleton (paths as CharacterScelet's editor button reads them), head, clothes,
    /// emotions, a StaticInteraction body and a mouth. The head's mouth Animation has a clip per expression.</summary>
    public static Character Character(string name, Vector3 position, bool dwarf = false)
    {
        // A character starts as an Item, so it has a Click body and a dynamic object, and adds a
        // radius-1 StaticInteraction body on "Interaction".
        var go = Item(name, position);
        Body(go, PhysicsBodyType.StaticInteraction, 1f, "Interaction");
        var paths = new List<string>(Bones);
        foreach (var side in new[] { "Right", "Left" })
        {
            // Gives the leg and arm roots for each side; for "Right" the leg root is
            // "Scaler/Model/Body1/RightLeg1 1".
            string leg = "Scaler/Model/Body1/" + side + "Leg1 1", arm = "Scaler/Model/Body1/Spine1/Spine2/Spine3/" + side + "Arm1 1";
            // Each side adds twelve paths, six per limb: three bone nodes and three sprites. With
            // the eight base bones that makes 32 paths in all.
            paths.AddRange(new[] { leg + "/Leg1", leg + "/" + side + "Leg2 1/Leg2", leg + "/" + side + "Leg2 1/" + side + "Leg3 1/Leg3",
                leg + "/" + side + "Sprite1", leg + "/" + side + "Leg2 1/" + side + "Sprite2", leg + "/" + side + "Leg2 1/" + side + "Leg3 1/" + side + "Sprite3",
                arm + "/Arm1", arm + "/" + side + "Arm2 1/Arm2", arm + "/" + side + "Arm2 1/" + side + "Arm3 1/H1/Hand",
                arm + "/" + side + "Sprite1", arm + "/" + side + "Arm2 1/" + side + "Sprite2", arm + "/" + side + "Arm2 1/" + side + "Arm3 1/H2/" + side + "Sprite3" });
        }
        // Walks each path segment by segment, creating any node that is missing. Transform.Find
        // with a plain name searches only direct children, so each segment resolves against the
        // current node, and shared prefixes such as "Scaler/Model/Body1" are built once and
        // reused.
        foreach (var path in paths)
        {
            var node = go.transform;
            foreach (var part in path.Split('/'))
                node = node.Find(part) ?? Obj(part, node).transform;
            // Only the node at the end of a path gets a renderer. Body0 and Skirt get
            // SkinnedMeshRenderer, every other end except Head 1, SkirtBody and TopTransform gets
            // SpriteRenderer, and intermediate nodes get none.
            if (path.EndsWith("Body0") || path.EndsWith("Skirt")) node.gameObject.AddComponent<SkinnedMeshRenderer>();
            else if (!path.EndsWith("Head 1") && !path.EndsWith("SkirtBody") && !path.EndsWith("TopTransform")) node.gameObject.AddComponent<SpriteRenderer>();
        }
        // Both branches build their own DataCharacter with m_ReplaceHandsAndFoots false and a new
        // head prefab; dwarf only chooses CharacterDwarf over Character.
        var character = dwarf ? Add<CharacterDwarf>(go, "m_ParameterObject", Asset<DataCharacter>("m_ReplaceHandsAndFoots", false, "m_HeadObject", Head()))
            : Add<Character>(go, "m_ParameterObject", Asset<DataCharacter>("m_ReplaceHandsAndFoots", false, "m_HeadObject", Head()));
        var scelet = go.AddComponent<CharacterScelet>();
        // AutoFound is non-public and declared on CharacterScelet itself, so the flags must
        // include NonPublic and DeclaredOnly. It runs after the whole skeleton exists because it
        // looks bones up by these paths. If the method were not found, GetMethod would return null
        // and Invoke would throw.
        typeof(CharacterScelet).GetMethod("AutoFound", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Invoke(scelet, null);
        // Clothes and emotions are added only after the skeleton fields have been filled.
        go.AddComponent<CharacterClothes>();
        go.AddComponent<CharacterEmotions>();
        return character;
    }

    /// <summary>The head prefab (also under Resources "CharactersHeads/", where magic animals copy heads from).</summary>
    static GameObject Head()
    {
        var head = Prefab("Head_Boy");
        // The head's parameter asset points back at the head prefab itself.
        Add<CharacterHead>(head, "m_Parameters", Asset<DataCharacterBase>("m_HeadObject", head));
        Resources.Register("CharactersHeads/Head_Boy", head);
        // Five marker children are made, all at local (0, 0.2).
        foreach (var part in new[] { "HeadCenterTopMark", "AnimalHead", "FaceTrigger", "EyesMarkers", "Eyes" })
            Obj(part, head.transform, new Vector3(0, 0.2f));
        var mouth = Obj("Mouth", head.transform, new Vector3(0, -0.3f));
        var animation = mouth.AddComponent<Animation>();
        // The mouth's single Animation gets one clip per expression, each added under its own
        // name; Face reports which of these names is playing.
        foreach (var e in new[] { "Neutral", "Smile", "Open", "Eat", "Laugh", "Wow", "Mad", "Drink", "Talk", "Warcry", "Pleasure", "Fire", "PositiveDrink", "SucessWash" })
            animation.AddClip(new AnimationClip(e, 10f), e);
        return head;
    }

    /// <summary>The expression clip the character's face plays now (null when none).</summary>
    public static string Face(Component character)
    {
        // Walks every Animation under the character in child order and returns the first playing
        // state's name. If several are playing, only the first one found is reported.
        foreach (var a in character.GetComponentsInChildren<Animation>())
            foreach (AnimationState s in a)
                if (a.IsPlaying(s.name)) return s.name;
        return null;
    }

    /// <summary>A snap holder of type T on go, with one slot, taking items with the given tag.</summary>
    public static T Holder<T>(GameObject go, string tag, Vector3 slot, params object[] fields) where T : SnapperHolder
    {
        // The "Slot" child marks where a snapped item goes. The "Holder" body sits at the same
        // offset with radius 1, so a drop close to the slot hits it.
        var spot = Obj("Slot", go.transform, slot);
        Body(go, PhysicsBodyType.SnapperHolder, 1f, "Holder", slot);
        // Defaults are one snap tag, one snap transform, an empty snap transform name and no
        // concurrent holders; the caller's pairs are appended after them.
        var all = new List<object> { "m_ParameterObject", Asset<DataSnapperHolder>("m_SnapTags", new List<string> { tag }),
            "m_SnapTransforms", new List<Transform> { spot.transform }, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0] };
        all.AddRange(fields);
        return Add<T>(go, all.ToArray());
    }

    public static Snapper Snappable(Component item, string tag)
    {
        // The tag has to match a holder's snap tags; the shower test uses "Character" on both
        // sides.
        item.gameObject.tag = tag;
        Body(item.gameObject, PhysicsBodyType.Snapper, 0.5f, "Snapper");
        return Add<Snapper>(item.gameObject, "m_ParameterObject", Asset<DataSnapper>());
    }

    /// <summary>Turns a template built in the scene into a prefab asset (never woken), registered under Resources "Prefabs/".</summary>
    public static GameObject AsPrefab(GameObject template)
    {
        // The template keeps its name in the key, so a template named "Soap" is registered as
        // "Prefabs/Soap"; the same object is returned.
        Resources.Register("Prefabs/" + template.name, template);
        return template;
    }

    public static void Tap(Vector3 world)
    {
        // Began and Ended are sent on two separate frames at the same point, with finger 0.
        Touch(world, TouchPhase.Began);
        Touch(world, TouchPhase.Ended);
    }

    // ---- touches ----
    public static void Touch(Vector3 world, TouchPhase phase, int finger = 0)
    {
        // The screen point comes from Camera. Each call steps exactly one frame, so every touch
        // sequence also advances time by one frame per touch.
        Input.SetTouch(finger, Camera.WorldToScreenPoint(world), phase);
        EngineHost.Step();
    }

    /// <summary>With the finger down at center, rubs left and right over it for a number of strokes.</summary>
    public static void Rub(Vector3 center, int strokes)
    {
        // i·π/4 completes a sine cycle every 8 touches, so each stroke swings x one unit right and
        // then one unit left of center. Four strokes send 32 Moved touches, or 32 frames. Only
        // Moved is sent, so the finger must already be down.
        for (int i = 0; i < strokes * 8; i++) Touch(center + new Vector3(Mathf.Sin(i * Mathf.PI / 4), 0), TouchPhase.Moved);
    }

    /// <summary>Presses at from, moves to to in a number of frames (and holds there), and releases unless told not to.</summary>
    public static void Drag(Vector3 from, Vector3 to, int frames = 20, bool release = true, int hold = 10)
    {
        Touch(from, TouchPhase.Began);
        // Move i is at i / frames of the way, so the last move lands exactly on to. With the
        // defaults the whole drag takes 1 + 20 + 10 + 1 = 32 frames.
        for (int i = 1; i <= frames; i++) Touch(Vector3.Lerp(from, to, i / (float)frames), TouchPhase.Moved);
        for (int i = 0; i < hold; i++) Touch(to, TouchPhase.Stationary);
        if (release) Touch(to, TouchPhase.Ended);
    }
}

/// <summary>
/// Each test builds a fresh level with CareWorld.Build, captures the objects made in the content
/// callback into locals, and then drives frames by touches or direct calls before asserting.
/// </summary>
public class CareTests
{
    static Sprite Sprite(string name, int x = 0, int size = 64)
    {
        // The sprite is a size × size square cut at (x, 0) from a 256×256 texture;
        // Sprite("DressSkirt", 128) covers x 128 to 192 and y 0 to 64.
        var s = UnityEngine.Sprite.Create(new Texture2D(256, 256), new Rect(x, 0, size, size), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>The scene's ClothesManager with outfit 0 "Dress" (upper body, skirt) and outfit 1 "Shirt" (upper body only).</summary>
    internal static DataClothesManager Wardrobe()
    {
        // The mesh has four zero vertices and corner UVs in this order, so index 3 is (1,1), the
        // corner the dress test checks after remapping.
        var mesh = new Mesh { vertices = new Vector3[4], uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };
        var data = CareWorld.Asset<DataClothesManager>();
        // Outfit ids are indices in m_Clothes: Dress is 0 and Shirt is 1. Both have an empty body
        // parent path.
        data.m_Clothes.Add(CareWorld.Asset<DataClothes>("m_ClothesName", "Dress", "m_BodyParentPath", "", "m_UpperBodySprite", Sprite("DressTop"), "m_SkirtSprite", Sprite("DressSkirt", 128)));
        data.m_Clothes.Add(CareWorld.Asset<DataClothes>("m_ClothesName", "Shirt", "m_BodyParentPath", "", "m_UpperBodySprite", Sprite("ShirtTop")));
        // ClothesManager is its own root object, not under App, with a material on the
        // "Sprites/Default" shader.
        CareWorld.Add<ClothesManager>(CareWorld.Obj("ClothesManager"), "m_Clothes", data, "m_InitialMesh", mesh, "m_InitialMaterial", new Material(Shader.Find("Sprites/Default")));
        return data;
    }

    /// <summary>A clothes item as its prefab is built: packed art with the click body, suit parts, an interaction body.</summary>
    static Clothes ClothesItem(string name, Vector3 position)
    {
        var go = CareWorld.Item(name, position);
        // SetParent with false keeps the Click body's local pose, so it stays at the item's origin
        // under "ClothesPacked".
        go.transform.Find("Click").SetParent(CareWorld.Obj("ClothesPacked", go.transform).transform, false);
        CareWorld.Obj("SuitParts", go.transform);
        CareWorld.Body(go, PhysicsBodyType.StaticInteraction, 0.5f, "Interaction");
        return go.AddComponent<Clothes>();
    }

    [Fact]
    public void J16_DraggingADressOntoACharacter_DressesIt()
    {
        // These locals are filled inside the content callback, which runs during Build, so they
        // are set before any assert.
        DataClothesManager data = null;
        Character boy = null;
        Clothes dress = null;
        CareWorld.Build(() =>
        {
            data = Wardrobe();
            boy = CareWorld.Character("Boy", new Vector3(3, 1));
            dress = ClothesItem("Dress", new Vector3(-3, 0.5f));
        });

        // The dress starts at (-3, 0.5) and is dropped at (3, 1.6), 0.6 above the boy's root,
        // inside his radius-1 Interaction body centred at (3, 1).
        CareWorld.Drag(dress.transform.position, new Vector3(3, 1.6f));
        EngineHost.Run(0.5f);

        var scelet = boy.GetComponent<CharacterScelet>();
        CareWorld.NoErrors();
        // Id 0 is the Dress outfit.
        Assert.Equal(0, boy.GetComponent<CharacterClothes>().GetClothesId());
        Assert.Same(data.m_Clothes[0].m_UpperBodySprite, scelet.m_BodySprite.GetComponent<SpriteRenderer>().sprite);
        // The skirt mesh is a copy whose UVs map into the skirt sprite's rectangle (x 128..192 of 256).
        var skirt = scelet.m_Skirt.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        // Traced for UV index 3: u is (128 + 64) / 256 = 0.75 and v is (0 + 64) / 256 = 0.25.
        Assert.Equal(new Vector2(0.75f, 0.25f), skirt.uv[3]);
        // Unity's overloaded == is true for a destroyed object, so this checks that the dress item
        // was used up; Assert.Null would not see that.
        Assert.True(dress == null);
        Assert.Equal("Smile", CareWorld.Face(boy));
    }

    [Fact]
    public void J16_ClothesItem_IsUsedOnlyForAKnownOutfitTheCharacterIsNotWearing()
    {
        Character boy = null;
        Clothes dress = null, hat = null;
        CareWorld.Build(() =>
        {
            Wardrobe();
            boy = CareWorld.Character("Boy", new Vector3(3, 1));
            dress = ClothesItem("Dress (2)", new Vector3(-3, 0.5f));
            hat = ClothesItem("Hat", new Vector3(-6, 0.5f));
        });
        var clothes = boy.GetComponent<CharacterClothes>();
        // The boy wears Dress before either item is tried; the false argument differs from the
        // true used in the next test.
        clothes.ApplyClothes(0, false);

        dress.ApplyClothes(clothes);   // already worn: refused
        hat.ApplyClothes(clothes);     // no outfit of that name
        EngineHost.Run(0.5f);

        // Unity's == shows that neither item was consumed.
        Assert.True(dress != null && hat != null);
        Assert.Equal(0, clothes.GetClothesId());
        Assert.NotEqual("Smile", CareWorld.Face(boy));
    }

    [Fact]
    public void J16_Outfit_IsSavedRestoredAndSwapped_SkirtDropped_DwarfWidened()
    {
        Character boy = null, twin = null, dwarf = null;
        CareWorld.Build(() =>
        {
            var data = Wardrobe();
            // The Shirt is given a trousers sprite before the characters are built.
            data.m_Clothes[1].m_LowerBodySprite = Sprite("Trousers");
            boy = CareWorld.Character("Boy", new Vector3(3, 1));
            twin = CareWorld.Character("Twin", new Vector3(6, 1));
            dwarf = CareWorld.Character("Dwarf", new Vector3(-6, 1), true);
        });
        var clothes = boy.GetComponent<CharacterClothes>();
        Assert.Null(clothes.GetState());                       // the outfit it was made with needs no save

        // Switching to outfit 0 reports success; its state is then copied onto the twin, which
        // ends up in the same outfit.
        Assert.True(clothes.ApplyClothes(0, true));
        twin.GetComponent<CharacterClothes>().ApplyState(clothes.GetState());
        Assert.Equal(0, twin.GetComponent<CharacterClothes>().GetClothesId());

        var skirt = boy.GetComponent<CharacterScelet>().m_Skirt;
        var dressSkirt = skirt.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        Assert.True(clothes.ApplyClothes(1, true));
        // One frame passes before the skirt is checked.
        EngineHost.Step();
        Assert.False(skirt.gameObject.activeSelf);
        Assert.Null(skirt.GetComponent<SkinnedMeshRenderer>().sharedMesh);
        Assert.True(dressSkirt == null);                       // the copy the dress made is freed

        dwarf.GetComponent<CharacterClothes>().ApplyClothes(1, true);
        // Compared to three decimals: the dwarf's BodySprite2 is widened to 1.23 while the boy's
        // stays at 1.
        Assert.Equal(1.23f, dwarf.GetComponent<CharacterScelet>().m_BodySprite2.localScale.x, 3);
        Assert.Equal(1f, boy.GetComponent<CharacterScelet>().m_BodySprite2.localScale.x, 3);
    }

    [Fact]
    public void J16_HorseClothes_DroppedOnAHorse_AreFittedToItsBones_AndComeOffWhenPickedUp()
    {
        GameObject horse = null;
        HorseClothes saddle = null;
        CareWorld.Build(() =>
        {
            horse = CareWorld.Item("Pony", new Vector3(4, 1));
            horse.AddComponent<Horse>();
            // Builds the bone chain Scaler/Model/Body/Neck/Head under the horse, the path that the
            // check after the drop looks up.
            var neck = CareWorld.Obj("Neck", CareWorld.Obj("Body", CareWorld.Obj("Model", CareWorld.Obj("Scaler", horse.transform).transform).transform).transform).transform;
            CareWorld.Obj("Head", neck);
            var slot = CareWorld.Obj("Slot", horse.transform, new Vector3(0, 1.5f));
            // The holder is built here rather than through Holder, so it gets no body child until
            // the next line adds one at the same (0, 1.5) offset.
            CareWorld.Add<HorseClothesSH>(horse, "m_ParameterObject", CareWorld.Asset<DataSnapperHolder>("m_SnapTags", new List<string> { "HorseClothes" }),
                "m_SnapTransforms", new List<Transform> { slot.transform }, "m_SnapTransformName", "", "m_ConcurentSnapperHolders", new SnapperHolder[0]);
            CareWorld.Body(horse, PhysicsBodyType.SnapperHolder, 1f, "Holder", new Vector3(0, 1.5f));

            // The saddle's tag matches the holder's only snap tag.
            var item = CareWorld.Item("Saddle", new Vector3(-4, 0.5f), "HorseClothes");
            // Head, Neck and Body start at local (0, 0.1); the last assert checks that this
            // position returns after pick-up.
            foreach (var n in new[] { "Head", "Neck", "Body" }) CareWorld.Obj(n, item.transform, new Vector3(0, 0.1f));
            var unpacked = CareWorld.Obj("Unpacked", item.transform);
            CareWorld.Body(unpacked, PhysicsBodyType.Click, 0.3f);
            CareWorld.Body(item, PhysicsBodyType.Snapper, 0.5f, "Snapper");
            // Only the head has a fit; the neck and body use default TransformStruct values.
            var fit = new TransformStruct(false, false) { m_Position = new Vector3(0, 0.3f, -0.1f), m_Scale = new Vector3(1.2f, 1.2f, 1) };
            // The parameter entry is keyed by m_HorseName "Pony", the same name as the horse item.
            saddle = CareWorld.Add<HorseClothes>(item, "m_UnpackedColliedersTransform", unpacked.transform, "m_ParameterObject", CareWorld.Asset<DataHorseClothes>(
                "m_ClothesData", new List<HorseClothesParameters> { new HorseClothesParameters { m_HorseName = "Pony", m_HeadTransform = fit,
                    m_NeckTransform = new TransformStruct(false, false), m_BodyTransform = new TransformStruct(false, false) } }));
        });
        var head = saddle.transform.Find("Head");
        Assert.False(head.gameObject.activeSelf);               // packed

        // The slot is at world (4, 2.5). The drop at (4, 1.6) is 0.9 from it, inside the radius-1
        // holder body.
        CareWorld.Drag(saddle.transform.position, new Vector3(4, 1.6f));
        EngineHost.Run(1f);

        CareWorld.NoErrors();
        Assert.Same(horse.GetComponent<HorseClothesSH>(), saddle.GetSnapperHolder());
        Assert.Same(horse.transform.Find("Scaler/Model/Body/Neck/Head"), head.parent);
        Assert.True(head.gameObject.activeSelf);                // worn unpacked
        Assert.Equal(new Vector3(0, 0.3f, -0.1f), head.localPosition);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1), head.localScale);

        // Dragging the saddle to (-4, 1) moves it well away from the horse's holder.
        CareWorld.Drag(saddle.transform.position, new Vector3(-4, 1f));
        EngineHost.Run(1f);
        Assert.Null(saddle.GetSnapperHolder());
        Assert.Same(saddle.transform, head.parent);
        Assert.Equal(new Vector3(0, 0.1f), head.localPosition);
    }

    [Fact]
    public void J17_SoapRubbedOnACharacter_AddsSpots_TheSpongeWashesThemOff()
    {
        Character boy = null;
        BubblesEffect bubbles = null;
        Soap soap = null;
        Sponge sponge = null;
        CareWorld.Build(() =>
        {
            boy = CareWorld.Character("Boy", new Vector3(3, 1));
            bubbles = CareWorld.Bathable(boy);
            soap = CareWorld.Tool<Soap>("Soap", new Vector3(-3, 0.5f), "m_SoapingType", PutosSpriteType.Putos);
            sponge = CareWorld.Tool<Sponge>("Sponge", new Vector3(-6, 0.5f), "m_SoapingType", new[] { PutosSpriteType.Putos });
        });

        // The soap is held over the boy, 0.5 above his root, for 40 frames before release.
        CareWorld.Drag(soap.transform.position, new Vector3(3, 1.5f), hold: 40);
        CareWorld.NoErrors();
        Assert.Equal(2, CareWorld.Spots(bubbles));

        CareWorld.Drag(sponge.transform.position, new Vector3(3, 1.5f), hold: 40);
        Assert.Equal(0, CareWorld.Spots(bubbles));
        // After 1.6 s the Laugh expression is expected.
        EngineHost.Run(1.6f);
        Assert.Equal("Laugh", CareWorld.Face(boy));
        CareWorld.NoErrors();
    }

    [Fact]
    public void J17_ShowerOverTheTub_WetsAndWashesTheBather_TheTowelDriesItOnceTheWaterStops()
    {
        Character boy = null;
        BubblesEffect bubbles = null;
        BathtubSH tub = null;
        DusoRankena shower = null;
        Towel towel = null;
        CareWorld.Build(() =>
        {
            boy = CareWorld.Character("Boy", new Vector3(6, 1));
            bubbles = CareWorld.Bathable(boy);
            // The boy becomes a Snapper tagged "Character", the tag the tub accepts.
            CareWorld.Snappable(boy, "Character");
            // The tub is at (-6, 0) and its slot at local (0, 1), so it is at world (-6, 1).
            tub = CareWorld.Holder<BathtubSH>(CareWorld.Obj("Tub", null, new Vector3(-6, 0)), "Character", new Vector3(0, 1));
            var head = CareWorld.Obj("Shower", null, new Vector3(-6, 5));
            head.AddComponent<Animator>();
            CareWorld.Body(head, PhysicsBodyType.Click, 0.5f);
            // The water body hangs 2 units below the head at (-6, 5), so it is centred at (-6, 3)
            // with radius 1.
            var water = CareWorld.Body(head, PhysicsBodyType.StaticInteraction, 1f, "Water", new Vector3(0, -2));
            // The shower is given the tub as one of its snapper holders.
            shower = CareWorld.Add<DusoRankena>(head, "m_Water", CareWorld.Obj("Drops", head.transform).AddComponent<ParticleSystem>(), "m_WaterCollBody", water,
                "m_SnapperHolders", new[] { tub }, "m_LoopSoundType", new SoundType("ShowerLoop"));
            towel = CareWorld.Tool<Towel>("Towel", new Vector3(2, 0.5f));
            CareWorld.Set(towel, "m_OpenedTransform", CareWorld.Obj("Opened", towel.transform).transform);
            CareWorld.Set(towel, "m_ClosedTransform", CareWorld.Obj("Closed", towel.transform).transform);
        });
        var wet = boy.GetComponent<WetEffect>();
        // Two spots are added directly so the water has something to wash off.
        bubbles.AddRandomBubbleEntity(PutosSpriteType.Putos);
        bubbles.AddRandomBubbleEntity(PutosSpriteType.Putos);

        // A tap turns the shower on, and the tub snaps the boy directly instead of by a drag.
        CareWorld.Tap(shower.transform.position);
        tub.Snap(boy.GetComponent<Snapper>());
        EngineHost.Run(0.5f);
        Assert.True(shower.IsOn() && wet.IsOn() && wet.IsContinuesOn());
        Assert.Equal(0, CareWorld.Spots(bubbles));            // the running water washes the bubbles off

        CareWorld.Tap(shower.transform.position);             // water off: the bather stays wet but is no longer wetted
        // ForcedRelease takes the boy out of the tub while the shower is off.
        tub.ForcedRelease(boy.GetComponent<Snapper>());
        EngineHost.Run(1f);
        Assert.True(wet.IsOn());
        Assert.False(wet.IsContinuesOn());

        // The target point is 0.2 above the boy's root.
        var at = boy.transform.position + new Vector3(0, 0.2f);
        // release: false keeps the finger down so Rub can continue the same touch.
        CareWorld.Drag(towel.transform.position, at, release: false);
        CareWorld.Rub(at, 4);
        CareWorld.Touch(at, TouchPhase.Ended);
        CareWorld.NoErrors();
        Assert.False(wet.IsOn());
    }

    [Fact]
    public void J17_ToothBrush_BrushesOnlyWithPaste_AndTwoSecondsOfMovingInTheMouthUseItUp()
    {
        Character boy = null;
        ToothBrush brush = null;
        ToothPaste paste = null;
        CareWorld.Build(() =>
        {
            boy = CareWorld.Character("Boy", new Vector3(0, 1));
            // The mouth body is at (0, 2) with radius 0.5; the target point (0, 1.6) is 0.4 from
            // its centre, so it lies inside.
            CareWorld.Body(boy.gameObject, PhysicsBodyType.DynamicInteraction, 0.5f, "Mouth", new Vector3(0, 1));
            boy.gameObject.AddComponent<MouthEater>();
            brush = CareWorld.Tool<ToothBrush>("ToothBrush", new Vector3(-6, 0.5f));
            CareWorld.Set(brush, "m_Particle", CareWorld.Obj("Foam", brush.transform).AddComponent<ParticleSystem>());
            CareWorld.Set(brush, "m_PastaObject", CareWorld.Obj("Paste", brush.transform));
            var tube = CareWorld.Item("ToothPaste", new Vector3(6, 0.5f));
            CareWorld.Body(tube, PhysicsBodyType.DynamicInteraction, 0.4f, "Tool");
            paste = tube.AddComponent<ToothPaste>();
        });
        var mouth = boy.transform.position + new Vector3(0, 0.6f);
        // The captured counter i advances every frame, swaying x by 0.3·sin(0.5·i), a full swing
        // about every 12.6 frames. Only the first half second is asserted to show no Smile.
        void Brush(float seconds)
        {
            CareWorld.Drag(brush.transform.position, mouth, release: false, hold: 0);
            int i = 0;
            Assert.False(CareWorld.Saw(boy, "Smile", 0.5f, () => CareWorld.Touch(mouth + new Vector3(Mathf.Sin(i++ * 0.5f) * 0.3f, 0), TouchPhase.Moved)));
            CareWorld.Saw(boy, "Smile", seconds - 0.5f, () => CareWorld.Touch(mouth + new Vector3(Mathf.Sin(i++ * 0.5f) * 0.3f, 0), TouchPhase.Moved));
        }

        Brush(3f);                                              // no paste: nothing happens
        // After release, 1.5 s of frames still show no Smile.
        Assert.False(CareWorld.Saw(boy, "Smile", 1.5f, () => CareWorld.Touch(mouth, TouchPhase.Ended)));
        Assert.Null(brush.GetState());

        // The tube is dropped onto the brush and held for 5 frames.
        CareWorld.Drag(paste.transform.position, brush.transform.position, hold: 5);
        Assert.True(brush.HasPaste());
        Assert.NotNull(brush.GetState());

        CareWorld.Drag(brush.transform.position, mouth, release: false, hold: 0);
        for (int i = 0; i < 60; i++) CareWorld.Touch(mouth, TouchPhase.Stationary);   // held still: no progress
        Assert.True(brush.HasPaste());
        int k = 0;
        // The same sway as Brush; within 3.5 s a Smile shows and the paste is used up.
        Assert.True(CareWorld.Saw(boy, "Smile", 3.5f, () => CareWorld.Touch(mouth + new Vector3(Mathf.Sin(k++ * 0.5f) * 0.3f, 0), TouchPhase.Moved)));
        Assert.False(brush.HasPaste());
        CareWorld.NoErrors();
    }

    [Fact]
    public void J17_BrushAndDryer_OnAMane_ShowHairWhileMovingAndTintTheDryerSpray()
    {
        Character pony = null;
        ParticleSystem hair = null;
        HorseBrush brush = null;
        HairDryer dryer = null;
        CareWorld.Build(() =>
        {
            pony = CareWorld.Character("Pony", new Vector3(0, 1));
            var mane = CareWorld.Obj("Mane", pony.transform, new Vector3(0, 1));
            // With a null child the body sits on Mane itself, at the pony's root plus (0, 1).
            CareWorld.Body(mane, PhysicsBodyType.DynamicInteraction, 0.6f, null);
            mane.AddComponent<HorseBrushEffect>();
            hair = CareWorld.Obj("Hair", mane.transform).AddComponent<ParticleSystem>();
            var main = hair.main;
            // This start colour is the one the dryer's spray is expected to copy.
            main.startColor = new Color(0.8f, 0.5f, 0.2f);
            hair.gameObject.AddComponent<HorseHairController>();
            brush = CareWorld.Tool<HorseBrush>("HorseBrush", new Vector3(-6, 0.5f));
            dryer = CareWorld.Tool<HairDryer>("HairDryer", new Vector3(6, 0.5f));
            CareWorld.Set(dryer, "m_RootParticles", CareWorld.Obj("Air", dryer.transform).AddComponent<ParticleSystem>());
            CareWorld.Set(dryer, "m_Source", CareWorld.Obj("Spray", dryer.transform).AddComponent<ParticleSystem>().gameObject);
        });
        var mane = pony.transform.Find("Mane").position;
        Assert.False(hair.emission.enabled);

        CareWorld.Drag(brush.transform.position, mane, release: false, hold: 0);
        int i = 0;
        bool shown = false;
        // shown records whether hair emission was on at any frame while the brush moved.
        Assert.True(CareWorld.Saw(pony, "Laugh", 0.5f, () => { CareWorld.Touch(mane + new Vector3(Mathf.Sin(i++ * 0.5f) * 0.3f, 0), TouchPhase.Moved); shown |= hair.emission.enabled; }));
        Assert.True(shown);
        for (int j = 0; j < 10; j++) CareWorld.Touch(mane, TouchPhase.Stationary);    // the brush rests: the hair stops
        Assert.False(hair.emission.enabled);
        CareWorld.Touch(mane, TouchPhase.Ended);
        EngineHost.Run(1f);

        // The dryer is held over the mane for 10 frames, and the finger stays down.
        CareWorld.Drag(dryer.transform.position, mane, release: false, hold: 10);
        var sprays = new List<ParticleSystem>(dryer.GetComponentsInChildren<ParticleSystem>());
        // Finds the active child particle system whose name starts with "Spray".
        var spray = sprays.Find(p => p.name.StartsWith("Spray") && p.gameObject.activeSelf);
        Assert.NotNull(spray);
        Assert.Equal(new Color(0.8f, 0.5f, 0.2f), spray.main.startColor.colorMin);
        Assert.True(CareWorld.Saw(pony, "Wow", 0.5f, () => CareWorld.Touch(mane + new Vector3(0, 3), TouchPhase.Moved)));   // moved off the mane
        EngineHost.Run(2.5f);
        // Unity's == shows that the spray was destroyed within the 2.5 s.
        Assert.True(spray == null);
        CareWorld.NoErrors();
    }

    [Fact]
    public void J17_Spots_FillFreePlacesFirst_RecolourWhenFull_LeaveFromTheTop_AndWearOff()
    {
        Character boy = null;
        BubblesEffect bubbles = null;
        CareWorld.Build(() =>
        {
            boy = CareWorld.Character("Boy", new Vector3(0, 1));
            bubbles = CareWorld.Bathable(boy);
        });
        var spots = boy.GetComponentsInChildren<Putos>();      // spot 1 sits higher than spot 0

        // The first two spots fill both free places. The third, of type Hearts, finds none free
        // and, per the asserts, recolours spot 0.
        bubbles.AddRandomBubbleEntity(PutosSpriteType.Putos);
        bubbles.AddRandomBubbleEntity(PutosSpriteType.Putos);
        bubbles.AddRandomBubbleEntity(PutosSpriteType.Hearts);
        Assert.Equal(PutosSpriteType.Hearts, spots[0].GetSpriteType());
        Assert.Equal(PutosSpriteType.Putos, spots[1].GetSpriteType());

        // The top is spot 1, the higher of the two.
        bubbles.RemoveSingleBubbleEntityFromTop();
        Assert.False(spots[1].IsOn());
        Assert.True(spots[0].IsOn());

        EngineHost.Run(65f, 0.1f);
        Assert.False(spots[0].IsOn());
        Assert.False(spots[0].GetComponent<SpriteRenderer>().enabled);
        CareWorld.NoErrors();
    }

    [Fact]
    public void J17_TowelPickedUpOnAWetBather_AndHeldStill_DoesNotDryIt()
    {
        Character boy = null, girl = null;
        Towel towel = null;
        CareWorld.Build(() =>
        {
            boy = CareWorld.Character("Boy", new Vector3(12, 1));
            CareWorld.Bathable(boy);
            girl = CareWorld.Character("Girl", new Vector3(14, 1));
            CareWorld.Bathable(girl);
            // The towel is at (12.8, 1.2), 0.8 to the right and 0.2 above the boy, and 1.2 to the
            // left of the girl at x 14.
            towel = CareWorld.Tool<Towel>("Towel", new Vector3(12.8f, 1.2f));
            CareWorld.Set(towel, "m_OpenedTransform", CareWorld.Obj("Opened", towel.transform).transform);
            CareWorld.Set(towel, "m_ClosedTransform", CareWorld.Obj("Closed", towel.transform).transform);
        });
        var wet = boy.GetComponent<WetEffect>();
        // The boy is made wet and given half a second before the towel is touched.
        wet.Set();
        EngineHost.Run(0.5f);
        var at = towel.transform.position;
        // The towel is pressed at its own position and held still for 30 frames, so it is picked
        // up without being rubbed.
        CareWorld.Touch(at, TouchPhase.Began);
        for (int i = 0; i < 30; i++) CareWorld.Touch(at, TouchPhase.Stationary);
        Assert.True(wet.IsOn());                                // no rubbing yet
        // Four strokes give 32 Moved touches at 0.2 above the boy's root, with the finger still
        // down from the earlier press.
        CareWorld.Rub(boy.transform.position + new Vector3(0, 0.2f), 4);
        Assert.False(wet.IsOn());
        CareWorld.Touch(at, TouchPhase.Ended);

        var wet2 = girl.GetComponent<WetEffect>();              // a towel rubbed between two wet bathers dries both
        wet.Set();
        wet2.Set();
        EngineHost.Run(0.5f);
        // The midpoint (13, 1) shifted down by 0.4 is (13, 0.6).
        var between = (boy.transform.position + girl.transform.position) / 2 + new Vector3(0, -0.4f);
        CareWorld.Drag(towel.transform.position, between, release: false, hold: 0);
        // sin(i·π/2) cycles every 4 frames, so 36 moves give 9 swings of ±0.3 between the two
        // bathers.
        for (int i = 0; i < 36; i++) CareWorld.Touch(between + new Vector3(0.3f * Mathf.Sin(i * Mathf.PI / 2), 0), TouchPhase.Moved);
        Assert.False(wet.IsOn() || wet2.IsOn());
        CareWorld.NoErrors();
    }

    [Fact]
    public void J16_ClothesHangers_LeanAsMirrorImages_EasingAtOneRateWhateverTheirNumber()
    {
        Transform left = null, right = null;
        CareWorld.Build(() =>
        {
            var rail = CareWorld.Obj("HangRail", null, new Vector3(0, 5));
            left = CareWorld.Obj("HangerL", rail.transform, new Vector3(-2, 0)).transform;
            right = CareWorld.Obj("HangerR", rail.transform, new Vector3(2, 0)).transform;
            // The hangers sit symmetrically at x = ±2 on the rail, and the rail itself serves as
            // the centre.
            CareWorld.Add<ClothesHangRotator>(rail, "m_Rotator", CareWorld.Obj("Rotor", rail.transform).transform, "m_Sound", new SoundType("Rail"),
                "m_Transforms", new[] { left, right }, "m_Center", rail.transform);
        });
        // After the first frame (1/60 s) the lean has eased 5/60 toward the idle spin: 2 x 5/60 x 2 = 1/3 degree each way.
        Assert.Equal(-1f / 3f, Mathf.DeltaAngle(0, left.localEulerAngles.z), 3);
        // The mirror hanger eases by the same amount with the opposite sign.
        Assert.Equal(1f / 3f, Mathf.DeltaAngle(0, right.localEulerAngles.z), 3);
        CareWorld.NoErrors();
    }
}
