/*
 * Checks the epilogue. It covers the ending picked by a true ending variable, the checkpoints kept
 * in Play.Settings, the summary screen with its portrait and tabs, and the credits that close a
 * playthrough. ContinueAt takes a month and, optionally, a string of Lua assignments joined with
 * semicolons. Most tests therefore start directly in month 12 with an ending variable set. The
 * second play.Start in the first test checks that Continue resumes at the saved line.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EpilogueTests
{
    /// <summary>
    /// A Lua assignment that marks the impeachment ending. Further assignments are appended after a
    /// semicolon.
    /// </summary>
    const string Impeached = "Variable[\"SuzVar.Ending_ImpeachmentTrial\"]=true";
    /// <summary>
    /// Leads from the ending's subtitles to the summary screen.
    /// </summary>
    static readonly string[] ToTheSummary = { "click ContinueButton", "click ContinueButton", "wait 2" };

    static AudioSource Music(string name) { return Play.Find(name).GetComponent<AudioSource>(); }

    [Fact]
    public void TheEndingWhoseVariableIsTruePlaysWithItsCheckpointsAndContinueResumesItAtTheLastOne()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // Response2 in the month 2 opening leads to the resignation ending, shown at its first
            // checkpoint, entry 1.
            string screen = play.Run("key Space", "click DialogueBox", "key Space", "key Space", "click Response2", "key Space", "wait 8", "show");
            Assert.Equal("Epilogue", SceneManager.GetActiveScene().name);
            Assert.Contains("SubtitleText \"You resigned in your second month, and the palace fell quiet.\"", screen);
            Assert.Contains("DateHeader \"June 1956\"", screen);
            Assert.Equal("ResignationTheme", Music("EndingMusic").clip.name);
            Assert.Equal(1, Play.Settings.currentDialogueEntryId);

            // Each ContinueButton click advances the saved entry id, and the resignation condition
            // stays in the saved variables.
            play.Run("click ContinueButton");
            Assert.Equal(2, Play.Settings.currentDialogueEntryId);
            Assert.Contains("[\"GameCondition.Turn02_Resignation\"]=true", Play.Settings.savedGameVariables);

            // After a restart, Continue resumes at turn 12 on the later line rather than the
            // first.
            play.Start();
            screen = play.Run("click Continue", "wait 7", "show");
            Assert.Equal(12, Play.Settings.turnNo);
            Assert.Contains("SubtitleText \"Before the year was out, Sordland chose a new president.\"", screen);
            Assert.DoesNotContain("fell quiet", screen);
        }
    }

    [Fact]
    public void TheSummaryConversationFillsTheTextsAndTheSummaryShowsThePortraitTheCompassAndTheDetailsInItsTabs()
    {
        using (Play play = new Play())
        {
            // The values set here feed the summary: hair style 2 gives the slicked-back portrait,
            // and the birthplace variable the Born line.
            play.ContinueAt(12, Impeached + "; Variable[\"SuzVar.Capitalist\"]=2; Variable[\"SuzVar.Democratic\"]=-1; Variable[\"CustomizationVar.HairStyle\"]=2; Variable[\"ProVar.Birthplace_Deyr_Poor\"]=true");
            Assert.Contains("SubtitleText \"The National Assembly voted to impeach you.\"", play.Run("show"));

            play.Run(ToTheSummary);
            string screen = play.Run("show");
            Assert.Contains("SummaryText1 \"You were removed from office by an impeachment trial.\"", screen);
            Assert.Contains("SummaryText2 \"History will judge your presidency.\"", screen);
            // Only two summary texts are filled, so a third line is absent.
            Assert.DoesNotContain("SummaryText3", screen);
            Assert.Contains("PortraitHairStyle <HairSlickedBack>", screen);
            Assert.Contains("SucceededBy \"Petr Vectern\"", screen);
            Assert.Contains("Born \"1908, Deyr\"", screen);
            Assert.DoesNotContain("PoliticalCompass", screen);
            Assert.True(Music("SummaryMusic").isPlaying);

            // The two toggles switch tabs, each hiding the other's content.
            screen = play.Run("click CompassToggle", "show");
            Assert.Contains("PoliticalCompass (marker at (20, -10, 0))", screen);
            Assert.DoesNotContain("SummaryText1", screen);
            Assert.Contains("CompassToggle [x] {Normal IsToggleOn}", screen);

            screen = play.Run("click SummaryToggle", "show");
            Assert.Contains("SummaryText1", screen);
            Assert.DoesNotContain("PoliticalCompass", screen);
        }
    }

    [Fact]
    public void FinishStartsTheCreditsSavesTheLastPlaythroughResetsTheGameAndEscapeReturnsToTheTitleScreenWithoutContinue()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(12, Impeached);
            play.Run(ToTheSummary);
            // Finish starts the credits and writes the last-playthrough save with turn 12, then
            // resets turnNo to −1.
            string screen = play.Run("click Finish", "wait 1.5", "show");
            Assert.Contains("DialogueUI {StartCredits}", screen);
            Assert.Contains("GoBackToMainMenuText", screen);
            Assert.DoesNotContain("SummaryContainer", screen);
            Assert.Contains("\"turnNo\": 12", File.ReadAllText(Path.Combine(play.SaveDirectory, "SaveGame_LastPlaythrough.suze")));
            Assert.Equal(-1, Play.Settings.turnNo);
            Assert.True(Music("CreditsMusic").isPlaying);

            screen = play.Run("key Escape", "wait 3", "show");
            Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
            // With the turn reset, the title screen offers no Continue.
            Assert.DoesNotContain("Continue", screen);
        }
    }
}
