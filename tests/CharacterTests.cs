// Jobs J12 (character panel) and J13 (character look and face), and the scene CharWorld that J12-J15 build on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The managers a level scene holds, and a character built as its prefab is, fields set as the serializer does.</summary>
static class CharWorld
{
    public static List<string> Errors = new List<string>();

    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static void Set(object target, string name, object value)
    {
        const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var fi = t.GetField(name, f);
            if (fi != null) { fi.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static object Get(object target, string name)
    {
        const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var fi = t.GetField(name, f);
            if (fi != null) return fi.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>Boots the engine and builds the level's managers under an inactive root, woken together like a loaded scene.</summary>
    public static GameObject Boot()
    {
        TestHost.Boot();
        Errors = new List<string>();
        Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) Errors.Add(m + "\n" + s); };
        var root = Obj("Level");
        root.SetActive(false);
        var t = root.transform;
        Add<App>(Obj("App", t), "FrameControl", true, "DefaultWorld", "Pandora");
        Add<FrameManager>(Obj("FrameManager", t));
        Add<AdvancedTime>(Obj("AdvancedTime", t));
        Add<InputProcess>(Obj("InputProcess", t));
        Add<IngameAudio>(Obj("IngameAudio", t));
        var shot = EngineHost.CreatePrefab("AudioShot");
        shot.AddComponent<AudioSource>();
        Add<SoundManager>(Obj("SoundManager", t), "m_Parameters", ScriptableObject.CreateInstance<DataSoundManager>(), "m_AudioShot", shot);
        var physics = Obj("PhysicsBroadphase", t);
        var min = Obj("Min", physics.transform); min.transform.position = new Vector3(-100, -50, 0);
        var max = Obj("Max", physics.transform); max.transform.position = new Vector3(100, 50, 0);
        Add<PhysicsBroadphase>(physics, "Min", min.transform, "Max", max.transform, "DivisionsX", 20, "DivisionsY", 10);
        var cam = Obj("CameraControll", t);
        var camera = Add<Camera>(Obj("Camera", cam.transform), "orthographic", true, "orthographicSize", 5f);
        camera.transform.localPosition = new Vector3(0, 0, -50);
        Add<CameraFloorer>(cam, "m_FloorRects", new List<Rect> { new Rect(-50, -10, 100, 20), new Rect(-50, 30, 100, 20) });
        Add<CameraControll>(cam, "m_Camera", camera, "m_MoveSpeed", 1f, "m_MomentalAutoRefreshTransforms", new Transform[0],
            "m_ContinuesAutoRefreshTransforms", new Transform[0]);
        var reg = Obj("RegisterManager", t, typeof(RegisterManager), typeof(DynamicObjectsRegistrator), typeof(StaticObjectsRegistrator),
            typeof(AllObjectsRegistrator), typeof(InGameCharactersRegistrator));
        World = Obj("GameWorld", t).transform;
        Panel = Obj("CharacterSelectPanel", t).transform;
        Add<DestinationManager>(Obj("DestinationManager", t), "m_GameWorldRoot", World, "m_GameWorldTransform", World,
            "m_FloorDynamicObjects", new[] { World }, "m_CharacterSelectPanel", Panel, "m_DraggingFolder", Obj("Dragging", t).transform);
        root.SetActive(true);
        return root;
    }

    public static Transform World, Panel;

    public static Sprite Art(string name)
    {
        var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>A head template: trigger and face parts the character copies onto its head bone, the mouth with
    /// its expression clips, and the eyes (open, closed).</summary>
    public static GameObject Head(string name = "GirlHead")
    {
        var head = EngineHost.CreatePrefab(name);
        foreach (var n in new[] { "HatTrigger", "FaceTrigger", "EyesMarkers", "NormalHead", "Hairs" }) Obj(n, head.transform);
        var mouth = Obj("Mouth", head.transform);
        var anim = Obj("MouthAnimation", mouth.transform).AddComponent<Animation>();
        foreach (var c in new[] { "Neutral", "Smile", "Laugh", "Mad", "Drink", "Eat" }) anim.AddClip(new AnimationClip(c, 0.5f), c);
        mouth.SetActive(false);
        var eyes = Obj("Eyes", head.transform);
        Obj("Open", eyes.transform); Obj("Closed", eyes.transform);
        Add<CharacterHead>(head);
        return head;
    }

    /// <summary>A character prefab (the rig CharacterScelet names, its behaviour, decisions, animator and face),
    /// instantiated into the world as ObjectInstanceCreator does.</summary>
    public static Character Girl(Vector3 position, DataCharacter data = null, bool dwarf = false, string name = "Girl")
    {
        var go = Prefab(data ?? Data(), dwarf, name);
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
        d.m_EmotionSound = new SoundList[16];
        if (smileSound != null) { d.m_EmotionSound[(int)ExpressionType.Smile] = new SoundList(); d.m_EmotionSound[(int)ExpressionType.Smile].m_Sounds.Add(smileSound); }
        return d;
    }

    public static GameObject Prefab(DataCharacter data, bool dwarf = false, string name = "Girl")
    {
        var go = EngineHost.CreatePrefab(name);
        var model = Obj("Model", Obj("Scaler", go.transform).transform);
        var animator = model.AddComponent<Animator>();
        var body = Obj("Body1", model.transform);
        var spine3 = Obj("Spine3", Obj("Spine2", Obj("Spine1", body.transform).transform).transform);
        Obj("Head 1", spine3.transform);
        var scelet = go.AddComponent<CharacterScelet>();
        foreach (var limb in new[] { "m_LegR1", "m_LegR2", "m_LegR3", "m_LegL1", "m_LegL2", "m_LegL3", "m_ArmL1", "m_ArmL2", "m_ArmLHand",
            "m_ArmR1", "m_ArmR2", "m_ArmRHand" })
            Set(scelet, limb, Obj(limb.Substring(2), body.transform, typeof(SpriteRenderer)).transform);
        scelet.m_Skirt = Obj("Skirt", model.transform).transform;
        scelet.m_Model = model.transform;
        if (dwarf)
            Add<CharacterDwarf>(go, "m_ParameterObject", data, "m_Scelet", scelet);
        else
            Add<Character>(go, "m_ParameterObject", data);
        Add<DynamicObject>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataDynamicObject>());
        go.AddComponent<CharacterBehaviourModel>();
        go.AddComponent<CharacterBehaviourDecision>();
        Add<CharacterAnimator>(go, "m_Animator", animator);
        go.AddComponent<CharacterEmotions>();
        go.AddComponent<CharacterEyes>();
        go.AddComponent<CharacterSound>();
        go.AddComponent<ObjectDragger>();
        go.AddComponent<ObjectBottom>();
        Add<CharacterSnapper>(go, "m_ParameterObject", ScriptableObject.CreateInstance<DataSnapper>());
        go.AddComponent<CharacterSelectificator>();
        var zzz = Obj("Zzz", go.transform);
        zzz.AddComponent<ParticleSystem>(); zzz.AddComponent<MeshRenderer>();
        zzz.AddComponent<CharacterZzz>();
        return go;
    }
}

public class CharacterTests
{
    static Transform HeadBone(Character c) { return c.transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1"); }

    [Fact]
    public void J13_CharacterInit_DressesRigAndHeadThenBlinksAndSmilesWithSound()
    {
        CharWorld.Boot();
        var smile = AudioClip.Create("GirlSmile", 88200, 1, 44100, false);
        var girl = CharWorld.Girl(new Vector3(1, 0, 0), CharWorld.Data(null, smile));
        CharWorld.Set(girl.GetComponent<CharacterSound>(), "m_InitialPitch", 2f);
        EngineHost.Step();

        var s = girl.GetComponent<CharacterScelet>();
        Assert.Equal("Hand", s.m_ArmLHand.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Foot", s.m_LegR3.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(Color.red, s.m_LegL1.GetComponent<SpriteRenderer>().color);
        var head = HeadBone(girl);
        foreach (var part in new[] { "HatTrigger", "FaceTrigger", "Mouth", "Eyes", "Hairs" })
            Assert.NotNull(head.Find(part + "(Clone)"));
        var mouth = head.GetComponentInChildren<Animation>();
        Assert.True(mouth.IsPlaying("Neutral"));

        // Blink: the closed eyes show for a moment and the open ones come back.
        var eyes = head.Find("Eyes(Clone)");
        bool closed = false, reopened = false;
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
        Assert.Equal(1f, length, 3);
        EngineHost.Run(1.1f);
        Assert.True(mouth.IsPlaying("Neutral"));
        Assert.Empty(CharWorld.Errors);
    }
}
