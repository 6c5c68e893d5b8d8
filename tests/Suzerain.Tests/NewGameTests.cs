/*
 * Plays a new game from the title screen through the intro and the prologue, then the month-1
 * customisation and promise panels, checking the screen, the saved settings and the Lua variables.
 * The first test starts the game again on the same save folder partway through the prologue, to
 * show that narrator lines act as checkpoints with their timeline and background. The month-1
 * tests continue from a saved turn 1 instead of playing the prologue. ThroughThePrologue is the
 * fixed input path that ends the prologue with Response1.
 */
using System.IO;
using PixelCrushers.DialogueSystem;
using Steamworks;
using UnityEngine.SceneManagement;
using Xunit;

public class NewGameTests
{
    /// <summary>
    /// Uses the same waits as the checkpoint test: ten seconds for the intro, and 1.5 seconds after
    /// the second narrator advance for the background change.
    /// </summary>
    static readonly string[] ThroughThePrologue = { "click NewGame", "wait 10", "click ContinueButton", "click ContinueButton", "wait 1.5", "click ContinueButton", "click Response1", "click ContinueButton" };

    [Fact]
    public void TheIntroLeadsToThePrologueWhoseNarratorLinesAreCheckpointsResumedWithTheirTimelineAndBackground()
    {
        using (Play play = new Play())
        {
            string screen = play.Run("click NewGame", "wait 10", "show");
            Assert.Contains("SubtitleText \"Sordland, a young republic, elects a new president.\"", screen);
            Assert.Contains("DateHeader \"March 1956\"", screen);
            // On the first line the 1953 timeline marker is in its "{Next}" state, while after a
            // resume both markers show "{Instant}".
            Assert.Contains("Year1953 {Next}", screen);

            screen = play.Run("click ContinueButton", "click ContinueButton", "wait 1.5", "show");
            Assert.Contains("BackgroundImage <Revolution>", screen);
            Assert.Contains("DateHeader \"April 1956\"", screen);
            // At this checkpoint the save holds dialogue entry id 3, the Lua text with Democratic
            // at 0 and timeline index 2, which is what the resume reads back.
            Assert.Equal(3, Play.Settings.currentDialogueEntryId);
            Assert.Contains("[\"SuzVar.Democratic\"]=0", Play.Settings.savedGameVariables);
            Assert.Equal(2, Play.Settings.timelineIndex);

            // Start builds a new Game on the same data path without quitting, like a restart, so
            // Continue loads what the checkpoint saved.
            play.Start();
            screen = play.Run("click Continue", "wait 6", "show");
            Assert.Equal("Prologue", SceneManager.GetActiveScene().name);
            Assert.Contains("SubtitleText \"Now the campaign is over, and the palace awaits.\"", screen);
            Assert.Contains("BackgroundImage <Revolution>", screen);
            // Both year markers up to the saved timeline index are restored at once rather than
            // animated.
            Assert.Contains("Year1953 {Instant}", screen);
            Assert.Contains("Year1956 {Instant}", screen);
        }
    }

    [Fact]
    public void TheEndOfThePrologueUnlocksPrologueFinishWhenSteamIsOnAndLoadsMonthOne()
    {
        using (Play play = new Play(copyGameData: true))
        {
            // The configuration is edited in the copied data before Start, so the game starts with
            // Steam enabled.
            File.WriteAllText(Path.Combine(play.gameData, "SuzerainBuildConfiguration.json"), "{\"Items\":[{\"mode\":\"Release\",\"isSteamEnabled\":true}]}");
            play.Start();
            play.Run(ThroughThePrologue);
            // The achievement is already unlocked once the last prologue input is made, before the
            // 8.5-second wait that loads month 1.
            Assert.Contains("Prologue_Finish", SteamUserStats.UnlockedAchievements);
            play.Run("wait 8.5");
            Assert.Equal("Month1", SceneManager.GetActiveScene().name);
            // Democratic is 1 in month 1 because Response1 was chosen in the prologue.
            Assert.Equal(1, DialogueLua.GetVariable("SuzVar.Democratic").AsInt);
        }
    }

    [Fact]
    public void TheCustomisationArrowsWrapAndDoneSetsTheFiveVariablesSavesAndOpensThePromises()
    {
        using (Play play = new Play())
        {
            // Turn 1 is continued with customisation still pending, and the first 3-second wait
            // lets its panel appear.
            play.ContinueAt(1);
            // Previous on hair style wraps to the last option, saved as 2. Two AttireNext clicks
            // land back on Suit, saved as 0.
            string screen = play.Run("wait 3", "click HairStylePrevious", "click AccessoriesNext", "click AttireNext", "click AttireNext", "click BackgroundNext", "show");
            Assert.Contains("HairStyleLabel \"Slicked Back\"", screen);
            Assert.Contains("AccessoriesPreview <AccessoriesGlasses>", screen);
            Assert.Contains("AttireLabel \"Suit\"", screen);
            Assert.DoesNotContain("FacialHairPreview", screen);

            // Done writes the customisation variables and the completed flag into the saved Lua
            // text, then replaces the customisation panel with the promises panel.
            screen = play.Run("click Done", "wait 1.5", "show");
            Assert.Equal(2, DialogueLua.GetVariable("CustomizationVar.HairStyle").AsInt);
            Assert.Equal(1, DialogueLua.GetVariable("CustomizationVar.Accessories").AsInt);
            Assert.Equal(1, DialogueLua.GetVariable("CustomizationVar.Background").AsInt);
            Assert.Equal(0, DialogueLua.GetVariable("CustomizationVar.Attire").AsInt);
            Assert.Contains("[\"CustomizationVar.CustomizationCompleted\"]=true", Play.Settings.savedGameVariables);
            Assert.DoesNotContain("CustomizationContainer", screen);
            Assert.Contains("PromisesContainer", screen);
        }
    }

    [Fact]
    public void ThePromisesSetTheirVariablesAndCloseIntoTheMonthWhosePortraitIsBuiltAgainAfterARestart()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(1);
            // Each promise needs both its choice and its Confirm, so after two of the three
            // categories Next is still disabled.
            play.Run("wait 3", "click BackgroundNext", "click Done", "wait 1.5", "click EconomyWelfare", "click EconomyConfirm", "click DiplomacyNeutral", "click DiplomacyConfirm");
            Assert.True(DialogueLua.GetVariable("PromiseVar.Economy_Welfare").AsBool);
            Assert.False(DialogueLua.GetVariable("PromiseVar.Economy_Privatise").AsBool);
            Assert.Contains("Next [button, disabled]", play.Run("show"));

            // Confirming the third promise enables Next, which marks the panel completed, saves
            // the chosen variables and closes into the month's first conversation.
            string screen = play.Run("click ImmigrationOpen", "click ImmigrationConfirm", "click Next", "wait 1", "show");
            Assert.True(Play.Settings.isPromisesPanelCompleted);
            Assert.Contains("[\"PromiseVar.Immigration_Open\"]=true", Play.Settings.savedGameVariables);
            Assert.DoesNotContain("PromisesContainer", screen);
            Assert.Contains("Good morning, Mr. President.", screen);
            Assert.Contains("PortraitBackground <BackgroundFlag>", screen);

            // Continuing again builds the portrait from the saved customisation variables, and the
            // completed promises panel is not shown again.
            play.ContinueAt(1);
            screen = play.Run("show");
            Assert.Contains("PortraitBackground <BackgroundFlag>", screen);
            Assert.Contains("PortraitHairStyle <HairSidePart>", screen);
            Assert.DoesNotContain("PromisesContainer", screen);
        }
    }
}
