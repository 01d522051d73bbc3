// J31 Localization (LanguageManager, LocalizedText, LocalizedTextBox) and J32 Hints and achievements.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SoundTests;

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
}
