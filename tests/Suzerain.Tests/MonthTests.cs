/*
 * Drives saved months end to end: each test writes a turn into the save, continues it from the
 * title screen, and types keys, clicks and waits. It then checks the printed screen, Dialogue
 * System Lua variables, scene objects and the save files. Tests built with copyGameData edit their
 * copied game data first and only then call Start and ContinueAt. ToTheResponses brings the
 * month-2 opening to its response buttons, so several tests can branch on Response1 or Response2.
 * Each Play is disposed, which resets the engine loop and deletes the temporary save folder before
 * the next test runs.
 */
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MonthTests
{
    /// <summary>
    /// Makes the same number and order of advances that the opening-conversation test takes to
    /// reach the response buttons, except that the second advance is a click on the dialogue box.
    /// </summary>
    static readonly string[] ToTheResponses = { "key Space", "click DialogueBox", "key Space", "key Space" };

    /// <summary>
    /// Reads a save file as text from the save folder under the temporary data path. The default is
    /// the main save, and the month-end test reads the backup instead. File.ReadAllText throws if
    /// the file was never written.
    /// </summary>
    internal static string Save(Play play, string file = "SaveGame.suze") { return File.ReadAllText(Path.Combine(play.SaveDirectory, file)); }

    [Fact]
    public void LoadingAMonthBringsBackTheSavedVariablesAndTheMap()
    {
        using (Play play = new Play())
        {
            // The Lua text is stored as the saved variables, so Continue restores Democratic as 3
            // from the save rather than from a played conversation.
            play.ContinueAt(2, "Variable[\"SuzVar.Democratic\"]=3");
            Assert.Equal(3, DialogueLua.GetVariable("SuzVar.Democratic").AsInt);
            Assert.NotNull(Play.Find("Lachaven"));
            // The loaded month has two conversations queued for the turn, and Holsord's token
            // lists its month-2 conversation first.
            Assert.Equal(2, Play.Find("TurnManager").GetComponent<TurnManager>().currentTurnConversations.Count);
            Assert.NotNull(Play.Find("Dialogue Manager"));
            Assert.Equal("Story/Turn02/Holsord", Play.Find("Holsord").GetComponent<Token>().conversations[0].conversationName);
            // Run clears the captured output before each command, so this checks what "show"
            // printed and nothing earlier.
            Assert.Contains("Budget \"10\"", play.Run("show"));
        }
    }

    [Fact]
    public void TheOpeningConversationPlaysLineByLineWithThePortraitsAndTheChosenResponse()
    {
        using (Play play = new Play())
        {
            // No Lua text is passed, so SaveTurn leaves the saved variables as they were.
            play.ContinueAt(2);
            string screen = play.Run("show");
            Assert.Contains("\"PETR VECTERN - A new month begins, Mr. President.\"", screen);
            // "{Show isActive}" marks the current speaker's portrait, and after the next advance
            // it moves to the second speaker.
            Assert.Contains("Petr Vectern {Show isActive}", screen);
            Assert.Contains("ContinueButton [button]", screen);

            screen = play.Run("key Space", "show");
            Assert.Contains("The treasury reports are ready for you.", screen);
            Assert.Contains("Lucian Galade {Show isActive}", screen);
            // Clicking the continue button advances the line just as Space does.
            Assert.Contains("The cabinet has agreed", play.Run("click ContinueButton", "show"));

            // Two more advances reach the choice, and both response buttons are listed.
            screen = play.Run("key Space", "key Space", "show");
            Assert.Contains("Response2 [button]", screen);
            play.Run("click Response1");
            // Response1 sets Democratic to 1, the same value the month-end test later finds in the
            // saved variables.
            Assert.Equal(1, DialogueLua.GetVariable("SuzVar.Democratic").AsInt);
            Assert.Contains("PLAYER - Carry on with the plan.", play.Run("show"));
        }
    }

    [Fact]
    public void AConversationIsMinimisedToTheContinueBarAndRestoredWithSpace()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // Hiding removes the dialogue box, puts the last line on the continue bar and plays a
            // one-shot click.
            string screen = play.Run("click HideButton", "show");
            Assert.DoesNotContain("DialogueBox", screen);
            Assert.Contains("LastLine \"A new month begins, Mr. President.\"", screen);
            Assert.Contains("SoundEffects (one-shot Click)", screen);

            // Space on the bar restores the box instead of advancing, and the conversation is
            // still active.
            screen = play.Run("key Space", "show");
            Assert.Contains("DialogueBox", screen);
            Assert.DoesNotContain("ContinueDialogueBar", screen);
            Assert.True(DialogueManager.IsConversationActive);
        }
    }

    [Fact]
    public void FinishingTheMonthsConversationsShowsEndMonthWhichLoadsTheNextMonth()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            play.Run(ToTheResponses);
            // After Response1, one Space ends the opening, and the 3-second wait lets the dialogue
            // UI close before the screen is read.
            string screen = play.Run("click Response1", "key Space", "wait 3", "show");
            Assert.DoesNotContain("DialogueBox", screen);
            Assert.DoesNotContain("ContinueDialogueBar", screen);
            Assert.DoesNotContain("ConversantsPanel", screen);
            Assert.Contains("EndMonth [button]", screen);

            VariableManager variableManager = Play.Find("VariableManager").GetComponent<VariableManager>();
            // Only the played conversation is marked done; Holsord's stays open, yet End Month is
            // already offered.
            Assert.True(variableManager.allConversations.Find(c => c.conversationName == "Story/Turn02/Opening").isConversationDone);
            Assert.False(variableManager.allConversations.Find(c => c.conversationName == "Story/Turn02/Holsord").isConversationDone);
            Assert.Contains("[\"SuzVar.Democratic\"]=1", Play.Settings.savedGameVariables);

            // A wait of 5.5 seconds covers the transition, after which Month3 is active and turnNo
            // is 3.
            play.Run("click EndMonth", "wait 5.5");
            Assert.Equal("Month3", SceneManager.GetActiveScene().name);
            Assert.Equal(3, Play.Settings.turnNo);
            // The backup save is the one checked here for the conversation recorded as done.
            Assert.Contains("\"isConversationDone\": true", Save(play, "SaveGame_Backup.suze"));
        }
    }

    [Fact]
    public void AGameEndVariableSetInAConversationLoadsTheEpilogue()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            play.Run(ToTheResponses);
            // Response2 takes the game-end branch, and within 8 seconds the Epilogue scene is
            // loaded with turnNo set to 12.
            play.Run("click Response2", "key Space", "wait 8");
            Assert.Equal("Epilogue", SceneManager.GetActiveScene().name);
            Assert.Equal(12, Play.Settings.turnNo);
        }
    }

    [Fact]
    public void TheDemoEndsAfterTheSecondMonth()
    {
        // copyGameData gives the test its own copy of the game data and does not start the game,
        // so the edits below are in place before Start.
        using (Play play = new Play(copyGameData: true))
        {
            // Demo mode is paired with renaming the Release folder and its versions file, so the
            // data is found under the demo names.
            File.WriteAllText(Path.Combine(play.gameData, "SuzerainBuildConfiguration.json"), "{\"Items\":[{\"mode\":\"Demo\"}]}");
            Directory.Move(Path.Combine(play.gameData, "Release"), Path.Combine(play.gameData, "Demo"));
            File.Move(Path.Combine(play.gameData, "Demo", "SuzerainVersions.json"), Path.Combine(play.gameData, "Demo", "SuzerainDemoVersions.json"));
            play.Start();
            play.ContinueAt(2);
            play.Run(ToTheResponses);
            play.Run("click Response1", "key Space", "wait 3", "click EndMonth", "wait 5.5");
            Assert.Equal("DemoEnding", SceneManager.GetActiveScene().name);
            // The demo ending sets turnNo to -1 instead of moving on to month 3.
            Assert.Equal(-1, Play.Settings.turnNo);
        }
    }

    [Fact]
    public void EndingTheThirdMonthUnlocksTheChapterAchievementWhenSteamIsOn()
    {
        using (Play play = new Play(copyGameData: true))
        {
            // Steam is switched on in the copied configuration, so the unlock is recorded through
            // SteamUserStats.
            File.WriteAllText(Path.Combine(play.gameData, "SuzerainBuildConfiguration.json"), "{\"Items\":[{\"mode\":\"Release\",\"isSteamEnabled\":true}]}");
            play.Start();
            play.ContinueAt(3);
            // The one-second wait lets month 3 finish starting before End Month is clicked, and
            // the unlock is checked with no wait after the click.
            play.Run("wait 1", "click EndMonth");
            Assert.Contains("Chapter1_Finish", SteamUserStats.UnlockedAchievements);
        }
    }

    [Fact]
    public void UpdateCharacterTitleInADialogueEntryRenamesTheConversantInTheSaveAndOnThePortrait()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // Two advances reach the entry that updates the title. The portrait text, the
            // notification and the saved conversant title all carry the new title.
            string screen = play.Run("key Space", "key Space", "show");
            Assert.Equal("Senior Minister of Finance", Play.Find("Lucian Galade").transform.Find("ConversantInformationPanel/ConversantTitle").GetComponent<TextMeshProUGUI>().text);
            Assert.Contains("NotificationTitle \"Character Title Updated\"", screen);
            Assert.Contains("\"conversantTitle\": \"Senior Minister of Finance\"", Save(play));
        }
    }
}
