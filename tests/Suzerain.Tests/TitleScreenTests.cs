/*
 * Drives the title screen through Play's scripted commands: "click", "set", "wait" and "show".
 * "show" returns the screen as text, and the tests search that text for element names and values.
 * They check first-start save creation and the version label, a save deleted once when a newer
 * version entry asks for it, Continue, and the New Game confirmation. They also check Skip
 * Prologue, options kept across a restart, Exit, and error logging. Saves are made through
 * Play.SaveTurn, and a following play.Start loads them.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleScreenTests
{
    /// <summary>
    /// Calls Play.Settings on every access, so reads made after play.Start see whatever Play holds
    /// at that time.
    /// </summary>
    static SuzerainUserSettings Settings { get { return Play.Settings; } }

    static void SaveTurn(int turnNo, string notes) { Play.SaveTurn(turnNo, notes); }

    [Fact]
    public void FirstStartWritesTheSaveShowsTheVersionAndHidesContinue()
    {
        using (Play play = new Play())
        {
            string screen = play.Run("show");
            Assert.True(File.Exists(Path.Combine(play.SaveDirectory, "SaveGame.suze")));
            Assert.True(File.Exists(Path.Combine(play.SaveDirectory, "SaveGame_Backup.suze")));
            Assert.Contains("VersionText \"v1.0.0\"", screen);
            Assert.DoesNotContain("Continue", screen);
        }
    }

    [Fact]
    public void NewerVersionThatForcesItDeletesTheOldSaveOnce()
    {
        using (Play play = new Play(copyGameData: true))
        {
            play.Start();
            SaveTurn(3, "old game");
            // The last entry, 1.1.0, sets forceDeleteSaveGame. On the next start the turn 3 save
            // is gone: turnNo is -1, the notes are empty and the label shows v1.1.0.
            File.WriteAllText(Path.Combine(play.gameData, "Release", "SuzerainVersions.json"),
                "{\"Items\":[{\"version\":\"1.0.0\"},{\"version\":\"1.1.0\",\"forceDeleteSaveGame\":true}]}");
            play.Start();
            Assert.Equal(-1, Settings.turnNo);
            Assert.Equal("", Settings.playerNotepadNotes);
            Assert.Contains("VersionText \"v1.1.0\"", play.Run("show"));

            // A save made under 1.1.0 survives the next start, so the forced deletion happens only
            // once.
            SaveTurn(3, "new game");
            play.Start();
            Assert.Equal("new game", Settings.playerNotepadNotes);
            Assert.Contains("Continue", play.Run("show"));
        }
    }

    [Fact]
    public void ContinueLoadsTheSavedMonthAfterTheFade()
    {
        using (Play play = new Play())
        {
            SaveTurn(2, "");
            play.Start();
            // Three seconds after Continue the title scene is still active. After 4.5 seconds in
            // all, build index 5 is loaded for the turn 2 save.
            play.Run("click Continue", "wait 3");
            Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
            play.Run("wait 1.5");
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void NewGameAsksBeforeItResetsASavedGameAndStartsTheIntro()
    {
        using (Play play = new Play())
        {
            // With no saved game, New Game reaches Intro without a confirmation click.
            play.Run("click NewGame", "wait 4.5");
            Assert.Equal("Intro", SceneManager.GetActiveScene().name);

            play.Start();
            SaveTurn(3, "old game");
            play.Start();
            // With a turn 3 save, New Game replaces the menu with a confirmation panel. No brings
            // the menu back and leaves the notes untouched.
            string screen = play.Run("click NewGame", "show");
            Assert.Contains("NewGameConfirmationPanel", screen);
            Assert.DoesNotContain("MenuPanel", screen);
            Assert.Contains("MenuPanel", play.Run("click NewGameConfirmationNo", "show"));
            Assert.Equal("old game", Settings.playerNotepadNotes);

            // Yes resets turnNo to -1 and clears the notes before Intro loads.
            play.Run("click NewGame", "click NewGameConfirmationYes", "wait 4.5");
            Assert.Equal("Intro", SceneManager.GetActiveScene().name);
            Assert.Equal(-1, Settings.turnNo);
            Assert.Equal("", Settings.playerNotepadNotes);
        }
    }

    [Fact]
    public void SkipPrologueResetsTheGameAndStartsTheFirstMonth()
    {
        using (Play play = new Play())
        {
            SaveTurn(3, "old game");
            play.Start();
            // Build index 4 loads with cleared notes. The customization container appears only
            // after about 6 more seconds.
            play.Run("click SkipPrologue", "wait 4.5");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal("", Settings.playerNotepadNotes);
            Assert.Contains("CustomizationContainer", play.Run("wait 6", "show"));
        }
    }

    [Fact]
    public void OptionsAreAppliedSavedAndShownAgainAfterARestart()
    {
        using (Play play = new Play())
        {
            play.Run("click Options", "set MasterVolumeSlider 0.5", "click FullscreenToggle", "set ResolutionDropdown 1", "set GraphicsDropdown 0");
            ((AudioMixer)Resources.Load("AudioMixer")).GetFloat("MasterVolume", out float decibels);
            Assert.Equal(20 * Mathf.Log(0.5f), decibels, 3);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MasterVolume", 1f));
            // One click on the toggle turns fullscreen off. Resolution index 1 gives width 1600,
            // and graphics index 0 selects the LowQuality pipeline asset.
            Assert.False(Screen.fullScreen);
            Assert.Equal(1600, Screen.width);
            Assert.Equal("LowQuality", GraphicsSettings.renderPipelineAsset.name);
            Assert.Contains("CreditsText", play.Run("click Back", "click Credits", "show"));
            Assert.Contains("MenuPanel", play.Run("click Back", "show"));

            // Stopping and restarting makes the options screen show stored values, with "*"
            // marking each selected dropdown entry.
            play.game.Stop();
            play.Start();
            string screen = play.Run("click Options", "show");
            Assert.Contains("MasterVolumeSlider [slider 0.5]", screen);
            Assert.Contains("FullscreenToggle [ ]", screen);
            Assert.Contains("GraphicsDropdown [*Low | Medium | High]", screen);
            Assert.Contains("ResolutionDropdown [1920 x 1080 | *1600 x 900 | 1280 x 720]", screen);
        }
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        using (Play play = new Play())
        {
            play.Run("click Exit");
            Assert.True(play.game.Ended);
        }
    }

    [Fact]
    public void AnErrorIsWrittenToTheErrorLog()
    {
        using (Play play = new Play())
        {
            // Both copies are unusable here, so the start must write an ERROR entry to
            // errorLog.txt in the save directory.
            File.WriteAllText(Path.Combine(play.SaveDirectory, "SaveGame.suze"), "not a save");
            File.Delete(Path.Combine(play.SaveDirectory, "SaveGame_Backup.suze"));
            play.Start();
            Assert.Contains("ERROR", File.ReadAllText(Path.Combine(play.SaveDirectory, "errorLog.txt")));
        }
    }
}
