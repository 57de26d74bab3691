/*
 * Drives the settings screen, saved preferences, the language flag, window sounds and the
 * developer tools through taps and slider values. The results are checked in
 * ProgressController.PlayerData.Prefs, QualitySettings, the scene and SoundController. Sound and
 * music switches act on the tap, while clouds, road updates, quality and sensitivity wait until
 * the settings screen closes. Saved preferences are seeded through the Game.Open overload that
 * edits PlayerData before the game starts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

public class SettingsTests
{
    [Fact]
    public void SoundAndMusicSwitchAtOnceAndTheOtherChoicesApplyOnClose()
    {
        if (Fresh.Run(this, nameof(SoundAndMusicSwitchAtOnceAndTheOtherChoicesApplyOnClose))) return;
        Game.Open(99);
        var prefs = ProgressController.PlayerData.Prefs;
        var music = SoundController.Instance.MusicSource;
        float volume = music.volume;
        // Open(99) starts at quality level 0 with clouds off, the base that the toggles below
        // change.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(prefs.CloudsEnabled);

        Game.Tap("SettingsButton");
        var view = (SettingsScreenView)UiController.CurrentWindow.View;
        Assert.Equal(Application.version, view.AppVersion.text);
        // The switches apply at once: the sound sources object is removed and the music volume
        // drops to 0.
        Game.Tap("SoundSwitch");
        Game.Tap("MusicSwitch");
        Assert.True(prefs.SoundOff && prefs.MusicOff);
        Assert.Null(Engine.Find("SoundController/Sources"));
        Assert.Equal(0f, music.volume);

        Game.Tap("CloudsToggle");
        Game.Tap("RoadsUpdatesToggle");
        // The sliders are set directly rather than dragged.
        view.QualitySlider.value = 3f;
        view.SensitivitySlider.value = 0.8f;
        // Before closing, none of these four choices has reached the prefs or the scene, and the
        // Clouds object is still absent.
        Assert.True(!prefs.CloudsEnabled && !prefs.RoadsUpdateEnabled && prefs.QualityLevel == 0, "applied before the close");
        Assert.Null(Engine.Find("Clouds"));
        Game.Tap("SettingsScreen/CloseButton");
        Assert.True(prefs.CloudsEnabled && prefs.RoadsUpdateEnabled);
        Assert.Equal(3, prefs.QualityLevel);
        Assert.Equal(0.8f, prefs.Sensitivity);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.NotNull(Engine.Find("Clouds"));
        // The expected value is (double)0.8f rather than 0.8 because the float widened to double
        // is about 0.800000012, not 0.8.
        Assert.Equal((double)0.8f, UnityAnalytics.SentEvents.Last(e => e.Name == "SensitivityLevelSelected").Parameters["sensitivityLevel"]);

        // Switching back restores the sources, restarts the music and returns it to its earlier
        // volume.
        Game.Tap("SettingsButton");
        Game.Tap("SoundSwitch");
        Game.Tap("MusicSwitch");
        Assert.False(prefs.SoundOff || prefs.MusicOff);
        Assert.NotNull(Engine.Find("SoundController/Sources"));
        Assert.True(music.isPlaying);
        Assert.Equal(volume, music.volume);
    }

    [Fact]
    public void SavedChoicesApplyAtStart()
    {
        if (Fresh.Run(this, nameof(SavedChoicesApplyAtStart))) return;
        // Every choice is seeded in the save, so each must be applied at start without any
        // settings tap.
        Game.Open(data => data.Prefs = new PlayerPreferences { SoundOff = true, MusicOff = true, CloudsEnabled = true, QualityLevel = 2, Sensitivity = 0.3f, SelectedLanguage = SystemLanguage.Russian });

        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.NotNull(Engine.Find("Clouds"));
        Assert.Null(Engine.Find("SoundController/Sources"));
        Assert.Equal(0f, SoundController.Instance.MusicSource.volume);
        Assert.Equal(SystemLanguage.Russian, LocalizationModel.Languages.Current);
        Game.Tap("SettingsButton");
        // One frame lets the opened screen localize its title before it is read; the expected
        // title is the Russian string.
        Engine.Frame();
        Assert.Equal("Настройки", Engine.Find("SettingsScreen/Title").GetComponent<Text>().text);
        Assert.Equal(0.3f, ((SettingsScreenView)UiController.CurrentWindow.View).SensitivitySlider.value);
    }

    [Fact]
    public void FlagButtonCyclesTheLanguagesAndRelocalizesTheTexts()
    {
        if (Fresh.Run(this, nameof(FlagButtonCyclesTheLanguagesAndRelocalizesTheTexts))) return;
        Game.Open(99);
        var flag = Engine.Find("FlagButton").GetComponent<Image>();
        Game.Tap("SettingsButton");
        // The title Text is fetched while the screen is open and read after it closes, so
        // relocalization must also reach a closed screen's text.
        var text = Engine.Find("SettingsScreen/Title").GetComponent<Text>();
        Game.Tap("SettingsScreen/CloseButton");
        Assert.Equal("Settings", text.text);
        Assert.EndsWith("English", flag.sprite.name);

        // Each tap moves to the next language; from Russian the next tap returns to English, and
        // the flag sprite follows.
        Game.Tap("FlagButton");
        Assert.Equal(SystemLanguage.Russian, ProgressController.PlayerData.Prefs.SelectedLanguage);
        Assert.EndsWith("Russian", flag.sprite.name);
        Assert.Equal("Настройки", text.text);
        Game.Tap("FlagButton");
        Assert.Equal(SystemLanguage.English, ProgressController.PlayerData.Prefs.SelectedLanguage);
        Assert.EndsWith("English", flag.sprite.name);
        Assert.Equal("Settings", text.text);
    }

    [Fact]
    public void ANewPlayerGetsTheQualityOfItsScreen()
    {
        if (Fresh.Run(this, nameof(ANewPlayerGetsTheQualityOfItsScreen))) return;
        // Game.Open with no argument starts a new player, whose defaults must be the small-screen
        // ones: roads and block animation on, clouds off, quality 0.
        Game.Open();
        var prefs = ProgressController.PlayerData.Prefs;
        Assert.True(prefs.RoadsUpdateEnabled && prefs.BlockAnimationEnabled && !prefs.CloudsEnabled, "not the small screen's choices");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Null(Engine.Find("Clouds"));
    }

    [Fact]
    public void WindowsPlayTheirSoundsAndTheMusicDucksUnderAJingleUnlessTheSoundIsOff()
    {
        if (Fresh.Run(this, nameof(WindowsPlayTheirSoundsAndTheMusicDucksUnderAJingleUnlessTheSoundIsOff))) return;
        Game.Open(99);
        var sound = SoundController.Instance;
        var music = sound.MusicSource;
        float volume = music.volume;
        // Music must already be playing the first track.
        Assert.True(music.isPlaying && music.clip == sound.TracksArr[0], "no music");

        Game.Tap("SettingsButton");
        // Each window sets its own clip on PopupOpeningSource: entry 10 for settings and entry 11
        // for rate us.
        Assert.Same(sound.SoundFXClipArr[10], sound.PopupOpeningSource.clip);
        Game.Tap("SettingsScreen/RateUsButton");
        Assert.Same(sound.SoundFXClipArr[11], sound.PopupOpeningSource.clip);
        Assert.True(sound.PopupOpeningSource.isPlaying);
        // While the jingle plays, the music is ducked to 35% of its volume, compared to three
        // decimal places; 2.5 s later it is back to full.
        Engine.Run(1f);
        Assert.Equal(volume * 0.35f, music.volume, 3);
        Engine.Run(2.5f);
        Assert.Equal(volume, music.volume, 3);

        Game.Tap("RateUsScreen/CloseButton");
        // With sound switched off, the clip is cleared by hand so that any new one would show; it
        // stays null and the music is not ducked.
        Game.Tap("SoundSwitch");
        sound.PopupOpeningSource.clip = null;
        Game.Tap("SettingsScreen/RateUsButton");
        Engine.Run(1f);
        Assert.Null(sound.PopupOpeningSource.clip);
        Assert.Equal(volume, music.volume, 3);
    }

    [Fact]
    public void TheDeveloperToolsLogToFileImportLocalizationAndSaveSettingsWithoutLosingAnything()
    {
        if (Fresh.Run(this, nameof(TheDeveloperToolsLogToFileImportLocalizationAndSaveSettingsWithoutLosingAnything))) return;
        var saveFolder = Game.Open(99);
        // Both log outputs are turned on; the note must appear in what the debug console shows.
        Settings.Data.LogToConsole = Settings.Data.LogToFile = true;
        Deb.Log("a note");
        Assert.Contains("a note", Engine.Look(Engine.Find("DebugConsoleController")));

        var folder = Directory.GetCurrentDirectory();
        // The working directory moves into a Project folder under the save folder, so the relative
        // Assets paths below land there; the finally block restores it even when an assert fails.
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(saveFolder, "Project")).FullName);
        try
        {
            // Both output folders are created first for the parser and SaveLoFile to write into.
            Directory.CreateDirectory("Assets/[2]Content/Resources/Localization");
            Directory.CreateDirectory("Assets/[2]Content/Resources/PermanentData/Settings/SerializedAssets");
            // Each row gives a key and one column per language; Russian.json must hold the rows'
            // keys with their Russian values, in row order.
            new LocalizationParser().ImportLanguages("[{\"Key\":\"Common.Buy\", \"English\":\"Buy\", \"Russian\":\"Купить\"},{\"Key\":\"Common.Watch\", \"English\":\"Watch\", \"Russian\":\"Смотреть\"}]");
            var russian = JsonUtility.FromJson<LocalizationContainer>(File.ReadAllText("Assets/[2]Content/Resources/Localization/Russian.json")).Objects;
            Assert.Equal(new[] { "Common.Buy:Купить", "Common.Watch:Смотреть" }, russian.Select(o => o.Key + ":" + o.Value));

            // Two saves must leave two files, so the second save does not overwrite the first.
            Settings.Data.SaveLoFile();
            Settings.Data.SaveLoFile();
            Assert.Equal(2, Directory.GetFiles("Assets/[2]Content/Resources/PermanentData/Settings/SerializedAssets").Length);
        }
        finally
        {
            Directory.SetCurrentDirectory(folder);
        }
    }
}
