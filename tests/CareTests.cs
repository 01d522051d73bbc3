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
    public static Camera Camera;
    /// <summary>Exceptions and errors the game logged since Build.</summary>
    public static List<string> Errors = new List<string>();

    /// <summary>Loads a level scene holding the managers and what content builds, and runs its first frame.</summary>
    public static void Build(Action content = null)
    {
        TestHost.Boot();
        Errors = new List<string>();
        var errors = Errors;
        Application.logMessageReceived += (m, st, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(m + "\n" + st); };
        EngineHost.RegisterScene("Level", () => { Managers(); content?.Invoke(); });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level");
        EngineHost.Step();
    }

    static void Managers()
    {
        LayerMask.SetLayerName(15, "Ground");
        var app = Add<App>(Obj("App"), "FrameControl", true);
        var t = app.transform;
        var reg = Obj("RegisterManager", t);
        foreach (var c in new[] { typeof(RegisterManager), typeof(AllObjectsRegistrator), typeof(DynamicObjectsRegistrator), typeof(DragObjectsRegistrator),
            typeof(ZetArrangerRegistrator), typeof(StaticObjectsRegistrator), typeof(PlacementModelsRegistrator), typeof(InGameCharactersRegistrator) })
            reg.AddComponent(c);
        var physics = Obj("PhysicsBroadphase", t);
        Add<PhysicsBroadphase>(physics, "Min", Obj("Min", physics.transform, new Vector3(-50, -50)).transform,
            "Max", Obj("Max", physics.transform, new Vector3(50, 50)).transform, "DivisionsX", 20, "DivisionsY", 20);
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", ScriptableObject.CreateInstance<DataSoundManager>(), "m_AudioShot", Prefab("AudioShot", typeof(AudioSource)));
        var particles = ScriptableObject.CreateInstance<DataParticleManager>();
        var effect = Prefab("Effect", typeof(ParticleSystem));
        foreach (ParticleType p in Enum.GetValues(typeof(ParticleType))) particles.m_Particles.Add(new EffectData { m_EffectType = p, m_Prefab = effect });
        Add<ParticleManager>(Obj("ParticleManager", t), "m_Parameters", particles);
        foreach (var c in new[] { typeof(FrameManager), typeof(AdvancedTime), typeof(PhysicsButtons), typeof(InputProcess), typeof(AchievementManager), typeof(PutosManager) })
            Obj(c.Name, t).AddComponent(c);
        Add<HintsManager>(Obj("HintsManager", t), "m_Interval", 3, "m_MaxCount", 2);
        var dragging = Obj("Dragging", t);
        dragging.AddComponent<DragObjectsSorter>();
        Add<DestinationManager>(Obj("DestinationManager", t), "m_DraggingFolder", dragging.transform, "m_FloorDynamicObjects", new[] { Obj("Floor0", t).transform });
        Add<GravityManager>(Obj("GravityManager", t), "m_SelectorEdgeTransform", Obj("SelectorEdge", t).transform);
        var cameraControl = Obj("CameraControll", t);
        Camera = Add<Camera>(Obj("Camera", cameraControl.transform, new Vector3(0, 0, -50)), "orthographic", true, "orthographicSize", 10f);
        Add<CameraFloorer>(cameraControl, "m_FloorRects", new List<Rect> { new Rect(-40, -20, 80, 40) });
        Add<CameraControll>(cameraControl, "m_Camera", Camera, "m_MomentalAutoRefreshTransforms", new Transform[0], "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        // The ground: a wide box on the Ground layer with its top at y = 0.
        var ground = Obj("Ground", null, new Vector3(0, -1));
        ground.layer = 15;
        Add<BoxCollider2D>(ground, "size", new Vector2(80, 2));
    }

    public static void NoErrors() => Assert.True(Errors.Count == 0, string.Join("\n----\n", Errors.GetRange(0, Math.Min(3, Errors.Count))));

    // ---- objects ----
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = EngineHost.CreatePrefab(name);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields (name, value pairs) before it wakes.</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static T Asset<T>(params object[] fields) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(a, (string)fields[i], fields[i + 1]);
        return a;
    }

    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void Set(object target, string name, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Flags);
            if (f != null) { f.SetValue(target, value); return; }
            var p = t.GetProperty(name, Flags);
            if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static object Get(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Flags);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>A circle body of the given type and radius on a new child (or on go itself when child is null).</summary>
    public static PhysicsSingleCircle Body(GameObject go, PhysicsBodyType type, float radius, string child = "Body", Vector3 offset = default)
    {
        var host = child == null ? go : Obj(child, go.transform, offset);
        return Add<PhysicsSingleCircle>(host, "m_BodyType", type, "m_Radius", radius);
    }

    /// <summary>A draggable item as the game's prefabs hold one: dynamic object, behaviour model, depth position, a click body.</summary>
    public static GameObject Item(string name, Vector3 position, string tag = "Untagged")
    {
        var go = Obj(name, null, position);
        go.tag = tag;
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<StandardDynamicBehaviourModel>();
        go.AddComponent<DynamicPosition>();
        Body(go, PhysicsBodyType.Click, 0.5f, "Click");
        return go;
    }

    // ---- characters ----
    static readonly string[] Bones = {
        "Scaler/Model/TopTransform", "Scaler/Model/Body0", "Scaler/Model/Skirt", "Scaler/Model/Body1/SkirtBody",
        "Scaler/Model/Body1/BodySprite/BodySpriteRoot/GameObject", "Scaler/Model/Body1/BodySprite2",
        "Scaler/Model/Body1/Spine1/Spine2/BodyCoat/BodyCoatSprite", "Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1" };
    static readonly string[] Limbs = { "Leg", "Arm" };

    /// <summary>The Character prefab: skeleton (paths as CharacterScelet's editor button reads them), head, clothes,
    /// emotions, a StaticInteraction body and a mouth. The head's mouth Animation has a clip per expression.</summary>
    public static Character Character(string name, Vector3 position, bool dwarf = false)
    {
        var go = Item(name, position);
        Body(go, PhysicsBodyType.StaticInteraction, 1f, "Interaction");
        var paths = new List<string>(Bones);
        foreach (var side in new[] { "Right", "Left" })
        {
            string leg = "Scaler/Model/Body1/" + side + "Leg1 1", arm = "Scaler/Model/Body1/Spine1/Spine2/Spine3/" + side + "Arm1 1";
            paths.AddRange(new[] { leg + "/Leg1", leg + "/" + side + "Leg2 1/Leg2", leg + "/" + side + "Leg2 1/" + side + "Leg3 1/Leg3",
                leg + "/" + side + "Sprite1", leg + "/" + side + "Leg2 1/" + side + "Sprite2", leg + "/" + side + "Leg2 1/" + side + "Leg3 1/" + side + "Sprite3",
                arm + "/Arm1", arm + "/" + side + "Arm2 1/Arm2", arm + "/" + side + "Arm2 1/" + side + "Arm3 1/H1/Hand",
                arm + "/" + side + "Sprite1", arm + "/" + side + "Arm2 1/" + side + "Sprite2", arm + "/" + side + "Arm2 1/" + side + "Arm3 1/H2/" + side + "Sprite3" });
        }
        foreach (var path in paths)
        {
            var node = go.transform;
            foreach (var part in path.Split('/'))
                node = node.Find(part) ?? Obj(part, node).transform;
            if (path.EndsWith("Body0") || path.EndsWith("Skirt")) node.gameObject.AddComponent<SkinnedMeshRenderer>();
            else if (!path.EndsWith("Head 1") && !path.EndsWith("SkirtBody") && !path.EndsWith("TopTransform")) node.gameObject.AddComponent<SpriteRenderer>();
        }
        var character = dwarf ? Add<CharacterDwarf>(go, "m_ParameterObject", Asset<DataCharacter>("m_ReplaceHandsAndFoots", false, "m_HeadObject", Head()))
            : Add<Character>(go, "m_ParameterObject", Asset<DataCharacter>("m_ReplaceHandsAndFoots", false, "m_HeadObject", Head()));
        var scelet = go.AddComponent<CharacterScelet>();
        typeof(CharacterScelet).GetMethod("AutoFound", Flags).Invoke(scelet, null);
        go.AddComponent<CharacterClothes>();
        go.AddComponent<CharacterEmotions>();
        return character;
    }

    static GameObject Head()
    {
        var head = Prefab("Head_Boy", typeof(CharacterHead));
        var mouth = Obj("Mouth", head.transform, new Vector3(0, -0.3f));
        var animation = mouth.AddComponent<Animation>();
        foreach (var e in new[] { "Neutral", "Smile", "Open", "Eat", "Laugh", "Wow", "Mad", "Drink", "Talk", "Warcry", "Pleasure", "Fire", "PositiveDrink", "SucessWash" })
            animation.AddClip(new AnimationClip(e, 0.5f), e);
        return head;
    }

    /// <summary>The expression clip the character's face plays now (null when none).</summary>
    public static string Face(Component character)
    {
        foreach (var a in character.GetComponentsInChildren<Animation>())
            foreach (AnimationState s in a)
                if (a.IsPlaying(s.name)) return s.name;
        return null;
    }

    // ---- touches ----
    public static void Touch(Vector3 world, TouchPhase phase, int finger = 0)
    {
        Input.SetTouch(finger, Camera.WorldToScreenPoint(world), phase);
        EngineHost.Step();
    }

    /// <summary>Presses at from, moves to to in a number of frames (and holds there), and releases unless told not to.</summary>
    public static void Drag(Vector3 from, Vector3 to, int frames = 20, bool release = true, int hold = 10)
    {
        Touch(from, TouchPhase.Began);
        for (int i = 1; i <= frames; i++) Touch(Vector3.Lerp(from, to, i / (float)frames), TouchPhase.Moved);
        for (int i = 0; i < hold; i++) Touch(to, TouchPhase.Stationary);
        if (release) Touch(to, TouchPhase.Ended);
    }
}

public class CareTests
{
    static Sprite Sprite(string name, int x = 0, int size = 64)
    {
        var s = UnityEngine.Sprite.Create(new Texture2D(256, 256), new Rect(x, 0, size, size), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>The scene's ClothesManager with outfit 0 "Dress" (upper body, skirt) and outfit 1 "Shirt" (upper body only).</summary>
    static DataClothesManager Wardrobe()
    {
        var mesh = new Mesh { vertices = new Vector3[4], uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };
        var data = CareWorld.Asset<DataClothesManager>();
        data.m_Clothes.Add(CareWorld.Asset<DataClothes>("m_ClothesName", "Dress", "m_BodyParentPath", "", "m_UpperBodySprite", Sprite("DressTop"), "m_SkirtSprite", Sprite("DressSkirt", 128)));
        data.m_Clothes.Add(CareWorld.Asset<DataClothes>("m_ClothesName", "Shirt", "m_BodyParentPath", "", "m_UpperBodySprite", Sprite("ShirtTop")));
        CareWorld.Add<ClothesManager>(CareWorld.Obj("ClothesManager"), "m_Clothes", data, "m_InitialMesh", mesh, "m_InitialMaterial", new Material(Shader.Find("Sprites/Default")));
        return data;
    }

    /// <summary>A clothes item as its prefab is built: packed art with the click body, suit parts, an interaction body.</summary>
    static Clothes ClothesItem(string name, Vector3 position)
    {
        var go = CareWorld.Item(name, position);
        go.transform.Find("Click").SetParent(CareWorld.Obj("ClothesPacked", go.transform).transform, false);
        CareWorld.Obj("SuitParts", go.transform);
        CareWorld.Body(go, PhysicsBodyType.StaticInteraction, 0.5f, "Interaction");
        return go.AddComponent<Clothes>();
    }

    [Fact]
    public void J16_DraggingADressOntoACharacter_DressesIt()
    {
        DataClothesManager data = null;
        Character boy = null;
        Clothes dress = null;
        CareWorld.Build(() =>
        {
            data = Wardrobe();
            boy = CareWorld.Character("Boy", new Vector3(3, 1));
            dress = ClothesItem("Dress", new Vector3(-3, 0.5f));
        });

        System.Console.WriteLine("DBG ray " + PhysicsBroadphase.Instance.Ray(new Vector2(-3, 0.5f), PhysicsBodyType.Click).Count + " en " + dress.GetComponentInChildren<PhysicsBody>().IsEnabled() + " ip " + (InputProcess.Instance != null) + " cc " + (CameraControll.Instance != null));
        Input.SetTouch(0, CareWorld.Camera.WorldToScreenPoint(dress.transform.position), TouchPhase.Began);
        System.Console.WriteLine("DBG tc " + Input.touchCount + " " + Input.GetTouch(0).phase);
        EngineHost.Step();
        System.Console.WriteLine("DBG ip " + InputProcess.Instance.GetTouchCount() + " " + InputProcess.Instance.enabled + " " + InputProcess.Instance.gameObject.activeInHierarchy + " " + bm.GetCurModelType());
        var screen = CareWorld.Camera.WorldToScreenPoint(dress.transform.position);
        CareWorld.Touch(dress.transform.position, TouchPhase.Began);
        var bm = dress.GetComponent<BehaviourModelBase>();
        System.Console.WriteLine("DBG screen " + screen + " ray " + CareWorld.Camera.ScreenPointToRay(screen).origin + " model " + bm.GetCurModelType() + " pos " + dress.transform.position);
        for (int i = 1; i <= 20; i++) CareWorld.Touch(Vector3.Lerp(new Vector3(-3, 0.5f), new Vector3(3, 1.6f), i / 20f), TouchPhase.Moved);
        System.Console.WriteLine("DBG model " + bm.GetCurModelType() + " pos " + dress.transform.position);
        CareWorld.Touch(new Vector3(3, 1.6f), TouchPhase.Ended);
        System.Console.WriteLine("DBG model " + bm.GetCurModelType() + " pos " + dress.transform.position);
        EngineHost.Run(0.5f);

        var scelet = boy.GetComponent<CharacterScelet>();
        CareWorld.NoErrors();
        Assert.Equal(0, boy.GetComponent<CharacterClothes>().GetClothesId());
        Assert.Same(data.m_Clothes[0].m_UpperBodySprite, scelet.m_BodySprite.GetComponent<SpriteRenderer>().sprite);
        // The skirt mesh is a copy whose UVs map into the skirt sprite's rectangle (x 128..192 of 256).
        var skirt = scelet.m_Skirt.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        Assert.Equal(new Vector2(0.75f, 0.25f), skirt.uv[3]);
        Assert.True(dress == null);
        Assert.Equal("Smile", CareWorld.Face(boy));
    }
}
