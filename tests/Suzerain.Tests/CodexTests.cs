/*
 * Tests of the codex, journal, news, notepad and HUD, each driving one Play session that
 * ContinueAt puts at a point of the game, optionally with a Lua assignment, and that Run feeds
 * input steps such as key, click, set, type, hover and wait. A "show" step returns an indented
 * text dump of what is on screen, with quoted texts, [button] and {state} marks, which the
 * assertions search. Other checks reach components through Play.Find or GameObject.Find. Each Play
 * is disposed by its using block, and the shared MonthOneDone and ToTheLastLine steps are reused
 * across tests.
 */
using System.IO;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using Xunit;

public class CodexTests
{
    /// <summary>
    /// A Lua assignment passed as the second argument of ContinueAt, so the session starts with the
    /// first month's opening marked as done.
    /// </summary>
    const string MonthOneDone = "Variable[\"GameCondition.Turn01_Opening_Done\"]=true";
    /// <summary>
    /// Five steps that bring the conversation to its last line; tests then press Space to end it,
    /// and the effects checked afterwards only appear after that.
    /// </summary>
    static readonly string[] ToTheLastLine = { "key Space", "click DialogueBox", "key Space", "key Space", "click Response1" };

    /// <summary>
    /// Throws if nothing is found at the path or it has no TMP_Text, so use Shown first where the
    /// object may be absent.
    /// </summary>
    static string Text(string path) { return GameObject.Find(path).GetComponent<TMP_Text>().text; }

    static bool Shown(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void CodexEntriesFollowTheirLuaConditionsWithNotificationsPulsesAndNewLinks()
    {
        // copyGameData gives the session its own gameData folder, so the JSON below can be edited
        // without touching the shared data.
        using (Play play = new Play(copyGameData: true))
        {
            // A keyword is linked as it is written: its "(s)" is no pattern that would rewrite "treasury reports".
            string codex = Path.Combine(play.gameData, "Release", "CodexEntries_Base.json");
            File.WriteAllText(codex, File.ReadAllText(codex).Replace("[\"treasury report\"]", "[\"treasury report(s)\"]"));
            // Start comes after the file is rewritten, so the changed keyword is in place when the
            // game starts.
            play.Start();
            play.ContinueAt(2, MonthOneDone);
            play.Run(ToTheLastLine);
            // After ToTheLastLine the entry is added; the 3 second wait lets the notification
            // appear before the dump is taken.
            string screen = play.Run("wait 3", "show");
            Assert.Contains("NotificationTitle \"Codex Entry Added\"", screen);
            Assert.Contains("NotificationText \"Treasury Report\"", screen);
            Assert.Contains("Treasury Report", Play.Find("CodexPanel").GetComponent<CodexPanel>().codexTopicGameObjects[1].GetComponent<CodexEntryParent>().instantiatedCodexEntries[0].name);
            // Lucian Galade is still disabled here; it becomes enabled only after the conversation
            // ends, as the notification and the Characters button checked below show.
            Assert.False(Play.Find("CodexPanel").GetComponent<CodexPanel>().allCodexEntries.Find(c => c.title == "Lucian Galade").isEnabled);

            // Space ends the conversation, and after 2 seconds the codex button pulses for the new
            // entries.
            screen = play.Run("key Space", "wait 2", "show");
            Assert.Contains("CodexButton [button]\n      Text \"Codex\"\n      NotificationPulse {Pulsate}", screen);
            // The check that follows the conversation saves every entry it changes, not only the first.
            Assert.Matches("\"CodexVar.NationalParty_Reformed\"[^}]*\"isEnabled\": true", MonthTests.Save(play));
            // [^}]* keeps each match inside one JSON object, so the isEnabled that is found
            // belongs to that variable's own entry and not to a later one.
            Assert.Matches("\"CodexVar.NationalParty\"[^}]*\"isEnabled\": false", MonthTests.Save(play));
            ConversationLogUI log = Play.Find("Dialogue Manager").GetComponent<ConversationLogUI>();
            // Once Galade is enabled, its name appears as a link both in the conversation log and
            // in the news description.
            Assert.Contains(">Galade</color></link>", log.instantiatedConversationTexts[2].GetComponent<TMP_Text>().text);
            // EndsWith rather than Contains, so a link closed after "reports" would make the check
            // fail.
            Assert.EndsWith("The treasury reports are ready for you.", log.instantiatedConversationTexts[1].GetComponent<TMP_Text>().text);
            Assert.Contains(">Galade</color></link>", Play.Find("NewsPanel").GetComponent<NewsPanel>().instantiatedNewsItems[0].transform.Find("NewsDescription").GetComponent<TMP_Text>().text);
            // Notifications appear one after another, so each is checked after its own wait: 2
            // seconds for the character, then 3.5 more for the update.
            Assert.Contains("NotificationText \"Lucian Galade\"", play.Run("wait 2", "show"));
            Assert.Contains("NotificationTitle \"Codex Entry Updated\"", play.Run("wait 3.5", "show"));

            screen = play.Run("key C", "click Characters", "show");
            Assert.Contains("Lucian Galade [button]", screen);
            screen = play.Run("click Organisations", "click National Party", "show");
            // The reformed description shows because CodexVar.NationalParty_Reformed is now true.
            Assert.Contains("CodexEntryDescription \"The reformed party of the President.\"", screen);
        }
    }

    [Fact]
    public void TheCodexIsBrowsedByTabsTopicsEntriesAndItsHistory()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // The one second wait lets the topic list finish expanding before its height is read.
            play.Run("key C", "click Organisations", "click Government", "wait 1");
            CodexEntryParent government = Play.Find("Government").GetComponent<CodexEntryParent>();
            Assert.True(government.isListExpanded);
            Assert.True(government.codexEntriesPanel.GetComponent<RectTransform>().sizeDelta.y > 0);
            Assert.False(Shown("CharactersPanel"));

            string screen = play.Run("click The Cabinet", "show");
            Assert.Contains("CodexEntryTitle \"The Cabinet\"", screen);
            // Keywords in descriptions are wrapped in a link with the color #998059, the same
            // markup the journal and log checks expect.
            Assert.Contains("Petr <link><color=#998059>Vectern</color></link>", screen);
            Assert.False(Shown("CodexMain"));

            // The location is moved to a known spot, so after GoToLocation the camera must sit at
            // x 60 and z 20; its height is not checked.
            Play.Find("Lachaven").transform.position = new Vector3(60, 0, 20);
            play.Run("click CodexEntryDescription Lachaven", "click GoToLocation", "wait 2");
            Assert.Equal("Lachaven", Text("CodexEntryTitle"));
            Vector3 camera = Play.Find("MainCamera").transform.position;
            Assert.Equal((60f, 20f), (camera.x, camera.z));

            // History trace: Organisations panel, The Cabinet, Lachaven, then Home, which shows
            // the Organisations panel. Back gives Lachaven; two more Backs reach the panel, and
            // Forward gives The Cabinet. Two more Forwards return to the panel.
            play.Run("click CodexHome");
            Assert.True(Shown("OrganisationsPanel"));
            play.Run("click CodexBack");
            Assert.Equal("Lachaven", Text("CodexEntryTitle"));
            play.Run("click CodexBack", "click CodexBack", "click CodexForward");
            Assert.Equal("The Cabinet", Text("CodexEntryTitle"));
            play.Run("click CodexForward", "click CodexForward");
            Assert.True(Shown("OrganisationsPanel"));
            // Clicking an expanded topic collapses it, and the panel's height falls back to 0.
            play.Run("click Government", "wait 1");
            Assert.False(government.isListExpanded);
            Assert.Equal(0, government.codexEntriesPanel.GetComponent<RectTransform>().sizeDelta.y);
        }
    }

    [Fact]
    public void SearchingListsMatchingTitlesAndKeywordsAndBackLeavesTheResults()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // The upper-case "VECT" still finds Petr Vectern, so the match ignores case. The
            // results take the place of CodexCategories.
            string screen = play.Run("key C", "click Organisations", "set CodexSearchBar VECT", "show");
            Assert.Contains("SearchResults\n            Petr Vectern [button]", screen);
            Assert.DoesNotContain("CodexCategories", screen);
            Assert.Contains("National Party [button]", play.Run("set CodexSearchBar National Party", "show"));

            // Back leaves the results and returns to the tab that was open before searching.
            play.Run("click CodexBack");
            Assert.False(Shown("SearchResults"));
            Assert.True(Shown("OrganisationsPanel"));

            // ClearSearch both hides the results and empties the input field.
            play.Run("set CodexSearchBar cab", "click ClearSearch");
            Assert.False(Shown("SearchResults"));
            Assert.True(Shown("CodexCategories"));
            Assert.Equal("", Play.Find("CodexSearchBar").GetComponent<TMP_InputField>().text);
        }
    }

    [Fact]
    public void AKeywordLinkOrACodexButtonOpensTheCodexEntryWithoutMovingTheConversationAndAHoveredPortraitShowsItsConversant()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2, MonthOneDone);
            play.Run(ToTheLastLine);
            play.Run("click ConversationText(Clone) Lachaven");
            Assert.Equal("Lachaven", Text("CodexEntryTitle"));
            // Opening the entry from a link leaves the conversation running, and the line that
            // holds the link is still in the log unchanged.
            Assert.True(DialogueManager.IsConversationActive);
            Assert.Contains("Lachaven</color></link> is waiting.", Play.Find("Dialogue Manager").GetComponent<ConversationLogUI>().instantiatedConversationTexts[5].GetComponent<TMP_Text>().text);

            play.Run("click HideButton", "click ContinueCodexButton");
            Assert.Equal("Petr Vectern", Text("CodexEntryTitle"));
            // Portrait opens the entry of the current conversant even while another entry is being
            // shown.
            play.Run("click The Cabinet", "click Portrait");
            Assert.Equal("Petr Vectern", Text("CodexEntryTitle"));
        }
        using (Play play = new Play())
        {
            // With Vectern's codex variable false, hovering the portrait still shows the
            // conversant's name and title, but the tooltip says that no entry exists.
            play.ContinueAt(2, "Variable[\"CodexVar.Vectern\"]=false");
            string screen = play.Run("hover Portrait", "show");
            Assert.Contains("ConversantInformationPanel {isShowing}\n        ConversantName \"PETR VECTERN\"\n        ConversantTitle \"Chief of Staff\"", screen);
            Assert.Contains("Tooltip \"No codex entry available.\"", screen);
            screen = play.Run("hover Map", "show");
            Assert.DoesNotContain("ConversantInformationPanel", screen);
            Assert.DoesNotContain("Tooltip", screen);
        }
    }

    [Fact]
    public void JournalEntriesAndNewsAppearUnderTheirMonthWithTheirPulse()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2, MonthOneDone);
            string screen = play.Run("key J", "click Turn01", "show");
            Assert.Contains("Text \"I met my <link><color=#998059>Cabinet</color></link> in <link><color=#998059>Lachaven</color></link>.\"", screen);
            // The second month's journal heading is absent until that month's conversation has
            // ended.
            Assert.False(Shown("Turn02"));
            Assert.Contains("NewsDescription \"Minister Galade attended the oath", play.Run("key N", "show"));

            play.Run("click CloseNews", "key J");
            play.Run(ToTheLastLine);
            screen = play.Run("key Space", "wait 2", "show");
            Assert.Contains("JournalButton [button]\n      Text \"Journal\"\n      NotificationPulse {Pulsate}", screen);
            Assert.Contains("NewsPulse {Pulsate}", screen);
            Assert.Contains("Galade brought me the treasury reports.", play.Run("key J", "click Turn02", "show"));
            screen = play.Run("key N", "show");
            Assert.Contains("NewsName \"Cabinet Meets\"", screen);
            // Opening the news clears its pulse.
            Assert.DoesNotContain("NewsPulse", screen);
        }
    }

    [Fact]
    public void JAndCOpenSwitchAndCloseTheRightPanel()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            play.Run("key J", "wait 1");
            Assert.True(Shown("JournalPanelContainer"));
            play.Run("key C", "wait 1");
            Assert.True(Shown("CodexPanelContainer"));
            Assert.False(Shown("JournalPanelContainer"));
            play.Run("key C", "wait 1");
            Assert.False(Shown("RightPanelContent"));
        }
    }

    [Fact]
    public void TheNotepadKeepsItsNotesAndBlocksHotkeysWhileTypingAndTheHudRefreshes()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // While the notepad has focus, J and Space do nothing: the right panel stays closed,
            // and the log still holds its single line.
            play.Run("set NotepadText meet", "type meet in Holsord", "key J", "key Space");
            Assert.False(Shown("RightPanelContent"));
            Assert.Single(Play.Find("Dialogue Manager").GetComponent<ConversationLogUI>().instantiatedConversationTexts);

            // Restarting and continuing the game keeps the typed note.
            play.Start();
            Assert.Contains("NotepadText [input \"meet in Holsord\"]", play.Run("click Continue", "wait 7", "show"));

            play.Run("click Map");
            play.Run(ToTheLastLine);
            Assert.Contains("Budget \"10\"", play.Run("show"));
            // The budget falls from 10 to 8 only after Space ends the conversation and two seconds
            // pass, so the HUD updates once the conversation is over.
            Assert.Contains("Budget \"8\"", play.Run("key Space", "wait 2", "show"));
        }
    }
}
