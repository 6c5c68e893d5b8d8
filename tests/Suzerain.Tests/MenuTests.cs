/*
 * Checks the in-game menu, checkpoint saving and loading, leaving to the title screen or desktop,
 * the debug console and the music changes driven by dialogue. DebugConsole saves month 2 through
 * Play.SaveTurn, starts in debug mode, continues and opens the console with BackQuote. Type then
 * enters one command and returns the dump, so each answer can be searched. Other tests continue
 * month 2 directly and read PlayerPrefs, save files on disk, Play.Settings or audio state.
 */
using System.IO;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The same inputs AfterTheOpening sends, but without its closing wait, so the saving indicator
    /// can still be caught.
    /// </summary>
    static readonly string[] ToTheEndOfTheOpening = { "key Space", "click DialogueBox", "key Space", "key Space", "click Response1", "key Space" };

    /// <summary>Month 2 continued with --debug and the console opened.</summary>
    static Play DebugConsole()
    {
        Play play = new Play();
        // Saving month 2 before Start gives the title screen's Continue a month to load.
        Play.SaveTurn(2);
        play.Start(debugMode: true);
        play.Run("click Continue", "wait 7", "key BackQuote");
        return play;
    }

    static string Type(Play play, string command) { return play.Run("type " + command, "key Return", "show"); }

    [Fact]
    public void EscapeOpensTheMenuOverTheConversationItsSlidersKeepTheVolumesAndEscapeClosesIt()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            string screen = play.Run("key Escape", "show");
            // The menu replaces the dialogue box and shows sliders with their values in the dump.
            Assert.Contains("MusicVolumeSlider [slider 1]", screen);
            Assert.DoesNotContain("DialogueBox", screen);
            GameObject grain = Play.Find("InGameMenuGrain");
            Assert.NotNull(grain);

            // Setting the slider writes MusicVolume to PlayerPrefs at once. Reopening the menu
            // shows the kept 0.5, and closing it deactivates the grain object.
            play.Run("set MusicVolumeSlider 0.5");
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
            Assert.DoesNotContain("InGameMenuContainer", play.Run("key Escape", "show"));
            Assert.False(grain.activeSelf);
            Assert.Contains("MusicVolumeSlider [slider 0.5]", play.Run("key Escape", "show"));
        }
    }

    [Fact]
    public void LoadLastCheckpointBringsBackTheBackupAndReloadsTheMonth()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // The backup is taken before the opening ends, so it holds the opening as not done.
            PersistenceManager.instance.UpdateBackupSaveFile();
            play.Run(ToTheEndOfTheOpening);
            // The saving text shows 0.3 s after the conversation ends and is gone 3 s later. By
            // then SaveGame.suze records the conversation as done.
            Assert.Contains("Saving \"Saving...\"", play.Run("wait 0.3", "show"));
            Assert.DoesNotContain("Saving...", play.Run("wait 3", "show"));
            Assert.Contains("\"isConversationDone\": true", File.ReadAllText(Path.Combine(play.SaveDirectory, "SaveGame.suze")));

            // Loading the last checkpoint restores the backup and replays the month from its
            // opening. The done flag is then gone both on disk and in VariableManager.
            string screen = play.Run("key Escape", "click LoadLastCheckpoint", "show");
            Assert.Contains("LoadingPanelText \"Loading...\"", screen);
            screen = play.Run("wait 2", "wait 7", "show");
            Assert.Contains("A new month begins, Mr. President.", screen);
            Assert.DoesNotContain("\"isConversationDone\": true", File.ReadAllText(Path.Combine(play.SaveDirectory, "SaveGame.suze")));
            Assert.False(Play.Find("VariableManager").GetComponent<VariableManager>().allConversations.Find(c => c.conversationName == "Story/Turn02/Opening").isConversationDone);
        }
    }

    [Fact]
    public void ExitToMainMenuShowsTheTitleWithContinueAndExitToDesktopEndsTheProgram()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // Leaving to the main menu keeps the save, so Continue is offered. ExitToDesktop ends
            // play.game.
            string screen = play.Run("key Escape", "click ExitToMainMenu", "wait 2.5", "show");
            Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
            Assert.Contains("Continue [button]", screen);

            play.Run("click Continue", "wait 7", "key Escape", "click ExitToDesktop");
            Assert.True(play.game.Ended);
        }
    }

    [Fact]
    public void TheConsoleStartsAConversationByTitleAndAnswersAnEmptyOrUnknownOneAndSkipsIt()
    {
        using (Play play = DebugConsole())
        {
            // The console echoes the start and the conversation's first line shows. Unknown and
            // empty names get their own messages, and skip-conversation ends the active one.
            string screen = Type(play, "start-conversation Story/Turn02/Holsord");
            Assert.Contains("Text \"Starting conversation: Story/Turn02/Holsord\"", screen);
            Assert.Contains("Holsord asks for a new railway.", screen);
            Assert.Contains("Invalid conversation name: \"Nowhere\"", Type(play, "start-conversation Nowhere"));
            Assert.Contains("Please enter conversation name", Type(play, "start-conversation"));
            Type(play, "skip-conversation");
            Assert.False(DialogueManager.IsConversationActive);
        }
    }

    [Fact]
    public void TheConsoleReadsSetsAndSavesVariablesAndHidesAndShowsTheUi()
    {
        using (Play play = DebugConsole())
        {
            // A name with = sets the variable, and a bare name reads it. With -save the assignment
            // also reaches Play.Settings.savedGameVariables. A value that is neither a number nor
            // a boolean is refused. A value given without = only reads the variable.
            Assert.Contains("\"SuzVar.Democratic\" is now set to: \"3\"", Type(play, "SuzVar.Democratic = 3"));
            Assert.Contains("\"SuzVar.Democratic\" has the current value of \"3\"", Type(play, "SuzVar.Democratic"));
            Type(play, "GameCondition.Turn02_Resignation = true -save");
            Assert.Contains("[\"GameCondition.Turn02_Resignation\"]=true", Play.Settings.savedGameVariables);
            // disable-ui sets the top-left panel's alpha to 0, and enable-ui restores it.
            Assert.Contains("TopLeftPanel [alpha 0]", Type(play, "disable-ui"));
            Assert.DoesNotContain("[alpha 0]", Type(play, "enable-ui"));
            Assert.Contains("Please enter a number, true or false", Type(play, "SuzVar.Democratic = high"));
            Assert.Contains("\"SuzVar.Democratic\" has the current value of \"3\"", Type(play, "SuzVar.Democratic 5"));
        }
    }

    [Fact]
    public void TheConsoleLoadsScenesByNumberAndResetsTheGameData()
    {
        using (Play play = DebugConsole())
        {
            // load-scene answers a missing, non-numeric or unknown scene number with its own
            // message. After reset-game-data and 7 s, the saved Democratic value of 3 is back to
            // 0.
            Assert.Contains("Scene number doesn't exist", Type(play, "load-scene 99"));
            Assert.Contains("Please enter a valid number", Type(play, "load-scene x"));
            Assert.Contains("Please enter scene number", Type(play, "load-scene"));
            Type(play, "SuzVar.Democratic = 3 -save");
            Type(play, "reset-game-data");
            play.Run("wait 7");
            Assert.Equal(0, DialogueLua.GetVariable("SuzVar.Democratic").AsInt);
            // The console is reopened with BackQuote before typing. Scene 0 loads the title
            // screen.
            play.Run("key BackQuote", "type load-scene 0", "key Return");
            Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void WithoutDebugModeBackquoteOpensNoConsole()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            Assert.DoesNotContain("DebugConsole", play.Run("key BackQuote", "show"));
        }
    }

    [Fact]
    public void SceneMusicFromTheDialogueCrossfadesToTheNextTrackAndTheMonthsEndFadesTheSound()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // Right after Continue, the dialogue's Tension music fades in while the turn music
            // fades out. One Space crossfades Tension into Resolve, and a second later Tension is
            // gone.
            Assert.Contains("SceneMusic(Clone) (Tension playing) {FadeIn}", play.Run("show"));
            Assert.Contains("TurnMusic (TurnMusic playing) {FadeOut}", play.Run("show"));
            string screen = play.Run("key Space", "show");
            Assert.Contains("SceneMusic(Clone) (Tension playing) {FadeOut}", screen);
            Assert.Contains("SceneMusic(Clone) (Resolve playing) {FadeIn}", screen);
            Assert.DoesNotContain("Tension", play.Run("wait 1", "show"));

            // Ending the month fades the listener volume, checked 3 s later to lie between 0.5 and
            // 0.8.
            play.Run("click DialogueBox", "key Space", "key Space", "click Response1", "key Space", "wait 3", "click EndMonth", "wait 3");
            Assert.InRange(AudioListener.volume, 0.5f, 0.8f);
        }
    }
}
