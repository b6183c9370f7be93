/*
 * Checks how the game chooses its language, fills the stage info texts from a language file and
 * swaps label fonts. It drives this through the GAME_LANGUAGE variable and through resources
 * registered in memory. The German file is registered before each stage load, and again after the
 * mid-test Runner.Reset. The saved language lives in the data folder that TestBase keeps for the
 * whole test.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The language is picked, texts come from the language file, a change swaps fonts.
/// </summary>
public class LocalizationTests : TestBase
{
    /// <summary>A second language file, so the device and saved choices can be told apart.</summary>
    static void AddGermanFile()
    {
        // Each line is key=value, and {0} is filled in with the stage number or the try.
        Resources.Register("Localization/de", new TextAsset("StageInfo.Stage=Etappe {0}\nStageInfo.Tries={0} Versuch\n"
            + "Stagepack.1=Paket 1\nDifficulty.Easy=Leicht\nDifficulty.Medium=Mittel\nDifficulty.Hard=Schwer\nDifficulty.Bonus=Bonus"));
    }

    [Fact]
    public void SetupLanguagePicksDeviceLanguageThenSavedOne()
    {
        // First start on a German device: German is picked, saved and shown.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "German");
        AddGermanFile();
        GameScene.LoadStage(0, 2);
        Assert.Equal("de", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("de", SaveManager.Instance.GetLanguageCode());
        Assert.Equal("Paket 1", GameScene.Ingame.stageInfo.packNameText.text);
        // LoadStage(0, 2) shows stage 3, so the shown number is the index plus one.
        Assert.Equal("Etappe 3", GameScene.Ingame.stageInfo.stageNumberText.text);
        // The {0} in "{0} Versuch" becomes the German ordinal "1." here.
        Assert.Equal("1. Versuch", GameScene.Ingame.stageInfo.triesText.text);

        // A device language without a file falls back to "en", but the saved "de" wins over it.
        Runner.Reset();
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Hungarian");
        AddGermanFile();
        // Hungarian has no registered file, so the device culture counts as unsupported.
        Assert.Null(LanguageManager.Instance.GetDeviceCultureIfSupported());
        GameScene.LoadStage(0, 2);
        // The "de" saved in the first half still decides, even though the device language has
        // changed.
        Assert.Equal("de", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void DeviceLanguageWithoutFileFallsBackToEnglish()
    {
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Hungarian");
        GameScene.LoadStage(0, 2);
        Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("en", SaveManager.Instance.GetLanguageCode());
        Assert.Equal("Stage 3", GameScene.Ingame.stageInfo.stageNumberText.text);
        Assert.Equal("1st try", GameScene.Ingame.stageInfo.triesText.text);
    }

    [Fact]
    public void LanguageChangeSwapsFont()
    {
        AddGermanFile();
        var german = new Font();
        var fontManager = new GameObject("Font Manager").AddComponent<FontManager>();
        fontManager.defaultFont = new Font();
        fontManager.fonts = new[] { new FontManager.FontEntry { languageCode = "de", font = german } };

        var label = new GameObject("Label");
        var text = label.AddComponent<Text>();
        label.AddComponent<LocalizedFont>();
        // The tick lets LocalizedFont set the default font before the first check.
        Runner.Tick();
        Assert.Same(fontManager.defaultFont, text.font);

        // No further tick runs here, so the language change reaches the existing label directly.
        LanguageManager.Instance.ChangeLanguage("de");
        Assert.Same(german, text.font);
    }

    [Theory]
    [InlineData(1, "1st")]
    [InlineData(2, "2nd")]
    [InlineData(3, "3rd")]
    [InlineData(4, "4th")]
    [InlineData(11, "11th")]
    public void EnglishOrdinals(int number, string expected)
    {
        // The input 11 gives "11th", not "11st", which covers the teen exception.
        Assert.Equal(expected, NumberToOrdinal.ToOrdinal(number, "en"));
    }
}
