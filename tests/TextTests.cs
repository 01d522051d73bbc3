// J31 Localization (LanguageManager, LocalizedText, LocalizedTextBox) and J32 Hints and achievements.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SoundTests;
using AchievementType = SOEnums.Enum.AchievementType;

public class TextTests
{
    /// <summary>A text as a scene holds it: its key written in, translated when it wakes.</summary>
    static T Label<T>(string key, bool box = false) where T : Component
    {
        var go = new GameObject(key, typeof(MeshRenderer));
        go.SetActive(false);
        var text = go.AddComponent<T>();
        if (text is Text t) t.text = key; else ((TextMesh)(object)text).text = key;
        if (box) Set(go.AddComponent<LocalizedTextBox>(), "m_Box", new Vector2(4f, 1f));
        else go.AddComponent<LocalizedText>();
        go.SetActive(true);
        return text;
    }

    [Fact]
    public void J31_LocalizedTexts_ShowTheShippedTextOfTheirKey()
    {
        TestHost.Boot();
        TestHost.Make<LanguageManager>();
        var dialog = Label<Text>("ExitDialog");
        var map = Label<TextMesh>("MapHome");
        EngineHost.Step();
        Assert.Equal("Exit the game?", dialog.text);
        Assert.Equal("Home", map.text);
    }

    [Fact]
    public void J31_Lookup_FallsBackToEnglish_MarksMissingKeys_AndFollowsALanguageChange()
    {
        TestHost.Boot();
        Application.SetSystemLanguage(SystemLanguage.French);
        var languages = TestHost.Make<LanguageManager>();
        languages.Load2("{\"Languages\":[{\"Key\":\"Unlock\",\"English\":\"Open\",\"French\":\"Ouvrir\"},{\"Key\":\"Pandora\",\"French\":\"\"}]}", false);
        languages.Load2("{not json", false);                         // a broken table keeps what was loaded

        Assert.Equal("Ouvrir", languages.GetTextValue("Unlock", out var used));
        Assert.Equal(SystemLanguage.French, used);
        Assert.Equal("Exit the game?", languages.GetTextValue("ExitDialog", out used));
        Assert.Equal(SystemLanguage.English, used);
        Assert.Equal("Pandora", languages.GetTextValue("Pandora", out _));   // an empty cell falls back
        Assert.Equal("???NoSuchKey", languages.GetTextValue("NoSuchKey", out _));

        var label = Label<Text>("Unlock");
        var missing = Label<Text>("NoSuchKey");
        Assert.Equal("Ouvrir", label.text);
        Assert.Equal("???NoSuchKey", missing.text);
        languages.ChangeLanguage(SystemLanguage.German, false);        // no German column: back to English
        Assert.Equal("Open", label.text);
    }

    [Fact]
    public void J31_LocalizedTextBox_FitsTheTranslationIntoItsBox()
    {
        TestHost.Boot();
        TestHost.Make<LanguageManager>();
        var wide = Label<TextMesh>("ExitDialog", box: true);            // "Exit the game?" in a 4 x 1 box
        var shortText = Label<TextMesh>("MapHome", box: true);
        var r = wide.GetComponent<MeshRenderer>().bounds.size;
        Assert.Equal("Exit the game?", wide.text);
        Assert.True(r.x <= 4.001f && r.y <= 1.001f);
        Assert.True(r.x > 3.99f || r.y > 0.99f);                        // as large as the box allows
        r = shortText.GetComponent<MeshRenderer>().bounds.size;
        Assert.True(r.x <= 4.001f && r.y <= 1.001f && (r.x > 3.99f || r.y > 0.99f));
    }

    // ---- J32 ----

    /// <summary>The hint manager (every 3rd request, at most 2 times per key) and a hint prefab in Resources/Hints with a 1.5 s clip.</summary>
    static HintsManager Hints()
    {
        var prefab = EngineHost.CreatePrefab("Arrow");
        var art = new GameObject("Art");
        art.transform.SetParent(prefab.transform, false);
        var anim = art.AddComponent<Animation>();
        anim.clip = new AnimationClip("point", 1.5f);
        anim.AddClip(anim.clip, "point");
        Resources.Register("Hints/Arrow", prefab);
        return Scene<HintsManager>(h => { Set(h, "m_Interval", 3); Set(h, "m_MaxCount", 2); });
    }

    static T HintOn<T>(Transform target, string key, System.Action<T> more = null) where T : DynamicHint
    {
        return Scene<T>(h =>
        {
            Set(h, "m_HintPrefab", "Arrow");
            Set(h, "m_HintKey", key);
            Set(h, "m_Destination", target);
            Set(h, "m_Center", target);
            Set(h, "m_DependantWorld", "Tutorial");
            more?.Invoke(h);
        });
    }

    [Fact]
    public void J32_DynamicHint_ShowsWhileHeld_FollowsItsTarget_AndIsCountedOnceSeen()
    {
        TestHost.Boot();
        var hints = Hints();
        TestHost.Make<World>();
        var target = new GameObject("Bucket").transform;
        target.position = new Vector3(2, 1, 0);
        var hint = HintOn<DynamicHint>(target, "DragBucket");
        EngineHost.Step();

        hint.ActionDown(Vector3.zero, 0);
        var shown = hints.transform.GetChild(0);
        Assert.Equal("Arrow(Clone)", shown.name);
        EngineHost.Run(0.5f);
        Assert.Equal(1.4f, shown.localScale.x, 2);                   // grown to the hint's scale
        target.position = new Vector3(3, 1, 0);
        EngineHost.Run(1.6f);                                         // 0.4 s lead and the 1.5 s clip
        Assert.Equal(target.position, shown.position);
        Assert.Contains("{\"Keys\":[\"DragBucket\"],\"Counts\":[1]}", PlayerPrefs.GetString("HintsManagerJson"));

        hint.ActionUp(Vector3.zero);
        EngineHost.Run(0.5f);
        Assert.Equal(0, hints.transform.childCount);
        Assert.Contains("\"Counts\":[1]", PlayerPrefs.GetString("HintsManagerJson"));
    }

    [Fact]
    public void J32_HintCounts_ShowEveryThirdRequestTwice_FinalizedNever_AndSurviveARestart()
    {
        string data = TestHost.Boot();
        var hints = Hints();
        var target = new GameObject("Target").transform;
        EngineHost.Step();
        var shown = new List<bool>();
        for (int i = 0; i < 8; i++)
        {
            var h = hints.StartHint(target, null, "Arrow", "Pour", 0, 1);
            shown.Add(h != null);
            EngineHost.Run(2f);                                       // seen to the end
            h?.Stop();
            EngineHost.Run(0.5f);
        }
        Assert.Equal(new[] { true, false, false, true, false, false, false, false }, shown);
        Assert.NotNull(hints.StartHint(target, null, "Arrow", "", 0, 1));   // no key: always shown
        Assert.NotNull(hints.StartHint(target, null, "Arrow", "Drop", 0, 1));
        HintOn<DynamicHint>(target, "Drop").Forget();

        PlayerPrefs.Save();
        EngineHost.Reset();
        Application.SetPersistentDataPath(data);
        hints = Hints();
        Assert.Null(hints.StartHint(target = new GameObject("Target").transform, null, "Arrow", "Drop", 0, 1));
        Assert.Null(hints.StartHint(target, null, "Arrow", "Pour", 0, 1));
        Assert.NotNull(hints.StartHint(target, null, "Arrow", "Fly", 0, 1));
    }

    [Fact]
    public void J32_StaticHints_StopAfterTheirRepeats_AndGasStationHintsUseTheChosenSpot()
    {
        TestHost.Boot();
        var hints = Hints();
        var spots = new[] { new GameObject("Pump0").transform, new GameObject("Pump1").transform };
        spots[1].position = new Vector3(5, 0, 0);
        var station = new GameObject("Station").transform;
        var gas = HintOn<GasStationHints>(station, "", h => { Set(h, "m_HintsPositions", spots); Set(h, "m_ActionDownCatch", true); });
        EngineHost.Step();

        gas.ShowHint(1);
        var shown = hints.transform.GetChild(0);
        EngineHost.Run(0.1f);
        Assert.Equal(spots[1].position, shown.position);
        EngineHost.Run(3.6f);                                         // 2 repeats of the 1.5 s clip, then it shrinks away
        Assert.Equal(0, hints.transform.childCount);

        var tap = HintOn<GasStationHints>(station, "", h => { Set(h, "m_HintsPositions", spots); Set(h, "m_ActionDownCatch", true); });
        tap.gameObject.AddComponent<DynamicObject>();
        tap.ActionDown(Vector3.zero, 0);                              // a tap before any spot was chosen
        Assert.Equal(1, hints.transform.childCount);
    }

    /// <summary>The achievement manager with the "simple" recipe: the sparkle effect and the click sound for 2 s.</summary>
    static AchievementManager Achievements()
    {
        Sounds();
        var sparkle = EngineHost.CreatePrefab("Sparkle");
        sparkle.AddComponent<ParticleSystem>();
        var table = ScriptableObject.CreateInstance<DataParticleManager>();
        table.m_Particles.Add(new EffectData { m_EffectType = ParticleType.MagicDust, m_Prefab = sparkle });
        Scene<ParticleManager>(p => Set(p, "m_Parameters", table));
        var manager = new GameObject("AchievementManager");
        manager.SetActive(false);
        var recipe = manager.AddComponent<AchievementManagerSourceEntity>();
        recipe.m_Type = AchievementType.SimpleAchievement;
        recipe.m_AudioEffect = new SoundType("P_Click");
        recipe.m_VisualEffect = ParticleType.MagicDust;
        recipe.m_TimeLength = 2f;
        var m = manager.AddComponent<AchievementManager>();
        manager.SetActive(true);
        return m;
    }

    [Fact]
    public void J32_Achievement_SparklesAndSoundsAtItsMarker_FollowsIt_AndEnds()
    {
        TestHost.Boot();
        var manager = Achievements();
        var root = new GameObject("Gift").transform;
        root.position = new Vector3(1, 2, 0);
        var marker = Scene<AchievementMarker>(m => Set(m, "m_Root", root));
        EngineHost.Step();

        var a = marker.StartAchievement(AchievementType.SimpleAchievement);
        var sparkle = a.GetGameObject();
        Assert.Same(manager.transform, sparkle.transform.parent);
        Assert.Equal(root.position, sparkle.transform.position);
        Assert.Contains(manager.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "click");
        root.position = new Vector3(4, 2, 0);
        EngineHost.Run(1f);
        Assert.Equal(root.position, sparkle.transform.position);
        EngineHost.Run(1.2f);                                         // the entity ends; the sparkle fades out on its own
        root.position = Vector3.zero;
        EngineHost.Step();
        Assert.Equal(new Vector3(4, 2, 0), sparkle.transform.position);
        Assert.False(sparkle.GetComponent<ParticleSystem>().emission.enabled);
        EngineHost.Run(4.1f);
        Assert.True(sparkle == null);

        Assert.Null(marker.StartAchievement(AchievementType.CharacterCreation));
        var late = marker.StartAchievement(AchievementType.SimpleAchievement, 0.5f);
        Assert.Null(late.GetGameObject());
        EngineHost.Run(0.6f);
        Assert.NotNull(late.GetGameObject());
        var killed = marker.StartAchievement(AchievementType.SimpleAchievement, 0.5f);
        killed.Kill();                                                // killed before it starts: never shows
        EngineHost.Run(0.6f);
        Assert.Null(killed.GetGameObject());
    }
}
