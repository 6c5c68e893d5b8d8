/*
 * Checks the map. It covers the tokens for cities and countries that open hubs when clicked, the
 * hub entries that start conversations and switch map layers, the two off-screen indicator
 * managers, the camera's scrolling and zoom, and the panel hotkeys. AfterTheOpening is the shared
 * starting point for the other test classes too: it continues month 2 and plays the opening
 * conversation through Response1. Results are read from Animator bools, camera fields and
 * positions, indicator targets and the text that "show" returns.
 */
using System.Linq;
using Greyman;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>Month 2 continued and its opening conversation played to its end.</summary>
    internal static Play AfterTheOpening(Play play = null)
    {
        // Callers that pass a Play have already called Start on it, after editing its game data.
        play = play ?? new Play();
        play.ContinueAt(2);
        // Response1 is the branch that reaches the map. EpilogueTests takes Response2 to reach
        // resignation.
        play.Run("key Space", "click DialogueBox", "key Space", "key Space", "click Response1", "key Space", "wait 3");
        return play;
    }

    static T Get<T>(string name) { return Play.Find(name).GetComponent<T>(); }

    /// <summary>
    /// True when the named indicator manager tracks a target named after the token. One manager is
    /// used for tokens with conversations.
    /// </summary>
    static bool Indicated(string manager, string token)
    {
        return Get<OffScreenIndicator>(manager).targets.Any(t => t.name == token);
    }

    [Fact]
    public void ATokenHoveredAndClickedLocksTheCameraAndOpensItsHubWhichTheMapCloses()
    {
        using (Play play = AfterTheOpening())
        {
            play.Run("hover Holsord");
            Assert.True(Get<Animator>("Holsord").GetBool("isHoveringOver"));
            string screen = play.Run("click Holsord", "wait 3", "show");
            CameraController camera = Get<CameraController>("MainCamera");
            // Selecting a token sets the camera to its minimum token zoom over the city and
            // disables zooming. The Map button later restores maximum zoom and clears the
            // selection.
            Assert.Equal(camera.tokenZoomMin, camera.zoom);
            Assert.Equal(new Vector3(-20, 40, 10), camera.transform.position);
            Assert.False(camera.enableZoom);
            Assert.True(Get<Animator>("Holsord").GetBool("isSelected"));
            Assert.Contains("Title \"A New Railway\"", screen);
            // The subtitle text itself contains quotes, hence the doubled quotes in the dump.
            Assert.Contains("Subtitle \"\"Railway Survey\"\"", screen);

            screen = play.Run("click Lachaven", "wait 3", "show");
            Assert.Contains("Title \"Metro Funding\"", screen);
            Assert.Contains("Title \"Capital Budget\"", screen);
            Assert.DoesNotContain("A New Railway", screen);

            screen = play.Run("click Wehlen", "wait 3", "show");
            // Wehlen opens the country hub instead of a city hub.
            Assert.Contains("DefaultCountryHubState {Show}\n      CountryName \"Wehlen\"", screen);
            Assert.DoesNotContain("CityHubPanel", screen);

            screen = play.Run("click Map", "wait 2", "show");
            Assert.DoesNotContain("CountryHubPanel", screen);
            Assert.False(Get<Animator>("Wehlen").GetBool("isSelected"));
            Assert.Equal(camera.zoomMax, camera.zoom);
        }
    }

    [Fact]
    public void AHubTriggerIsDisabledDuringAConversationAndStartsTheCountryConversationWhichThenSwitchesTheMapLayer()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            // HideButton hides the unfinished opening so tokens can be clicked. Hub entries stay
            // disabled, with a tooltip, while the Map button has none. Decisions give a different
            // tooltip, about the minimised scene.
            string screen = play.Run("click HideButton", "wait 1", "click Rumburg", "wait 3", "hover Border Talks", "show");
            Assert.Contains("[button, disabled]", screen);
            Assert.Contains("Tooltip \"Current scene, bill, decision or panel needs to be finished to proceed.\"", screen);
            Assert.DoesNotContain("Tooltip", play.Run("hover Map", "show"));
            screen = play.Run("click Lachaven", "wait 3", "hover Capital Budget", "show");
            Assert.Contains("Tooltip \"Finish the currently minimized scene, bill or decision to make a new decision.\"", screen);
        }
        using (Play play = AfterTheOpening())
        {
            // The Rumburg conversation swaps the BorderOpen layer for BorderClosed and replaces
            // its hub entry.
            Assert.Contains("BorderOpen", play.Run("show"));
            play.Run("click Rumburg", "wait 3", "click Border Talks");
            Assert.Equal("Story/Turn02/Rumburg", DialogueManager.LastConversationStarted);
            Assert.True(DialogueManager.IsConversationActive);

            string screen = play.Run("key Space", "key Space", "wait 2", "show");
            Assert.Contains("BorderClosed <BorderClosed>", screen);
            Assert.DoesNotContain("BorderOpen", screen);
            screen = play.Run("click Rumburg", "wait 3", "show");
            Assert.DoesNotContain("Border Talks", screen);
            Assert.Contains("Subtitle \"\"Closed Crossings\"\"", screen);
        }
    }

    [Fact]
    public void AFinishedCityConversationLeavesTheHubAndItsConditionEnablesAnOptionalConversationThenADecisionWithTheirIndicators()
    {
        using (Play play = AfterTheOpening())
        {
            TurnManager turnManager = Get<TurnManager>("TurnManager");
            // Either manager may track Holsord before its conversation.
            Assert.True(Indicated("OffScreenIndicatorManager", "Holsord") || Indicated("ConversationOffScreenIndicatorManager", "Holsord"));
            play.Run("click Holsord", "wait 3", "click A New Railway");
            Assert.Equal("Story/Turn02/Holsord", DialogueManager.LastConversationStarted);
            // Saved so that the optional conversation can be seen to add exactly one to the count.
            int toEndTheMonth = turnManager.numberOfConversationsToEndTurn;

            // Ending the conversation moves Holsord to the plain indicator. The protest it enables
            // arrives only after a further second.
            play.Run("key Space", "click Response1", "key Space", "wait 0.5");
            Assert.True(Indicated("OffScreenIndicatorManager", "Holsord"));
            Assert.False(Indicated("ConversationOffScreenIndicatorManager", "Holsord"));
            Assert.DoesNotContain(turnManager.currentTurnConversations, c => c.conversationName == "Story/Turn02/RailwayProtest");

            play.Run("wait 1");
            // Single fails the test unless exactly one protest conversation exists.
            Conversation protest = Get<Token>("Holsord").conversations.Single(c => c.conversationName == "Story/Turn02/RailwayProtest");
            Assert.True(protest.isEnabled);
            Assert.Contains(protest, turnManager.currentTurnConversations);
            Assert.Equal(toEndTheMonth + 1, turnManager.numberOfConversationsToEndTurn);
            Assert.True(Indicated("ConversationOffScreenIndicatorManager", "Holsord"));

            string screen = play.Run("click Holsord", "wait 3", "show");
            Assert.DoesNotContain("A New Railway", screen);
            Assert.Contains("Title \"Railway Protest\"", screen);

            // The protest's end meets the condition of Holsord's disabled decision, which comes into its hub with its indicator.
            play.Run("click Railway Protest", "key Space", "key Space", "wait 1");
            Assert.True(Get<Token>("Holsord").decisions.Single(d => d.decisionName == "Factory Aid").isEnabled);
            Assert.True(Indicated("ConversationOffScreenIndicatorManager", "Holsord"));
            Assert.Contains("Title \"Factory Aid\"", play.Run("click Holsord", "wait 3", "show"));
        }
    }

    [Fact]
    public void TheCameraScrollsByKeysAndScreenEdgeAndZoomsByTheWheelWithinItsBoundsButNotWhileTheNotepadHasFocus()
    {
        using (Play play = new Play())
        {
            play.ContinueAt(2);
            Transform camera = Play.Find("MainCamera").transform;
            play.Run("click HideButton", "wait 1", "key A", "key W");
            // A and W move the camera by one unit on z and x. Comparisons use 3 decimals to absorb
            // float drift.
            Assert.Equal(1f, camera.position.z, 3);
            Assert.Equal(1f, camera.position.x, 3);
            // Pointing at the right screen edge scrolls z to −50. Scroll 1 sets the height to 70,
            // and a larger scroll of 5 stops at 40.
            play.Run("point 1919 540", "wait 2");
            Assert.Equal(-50f, camera.position.z, 3);
            play.Run("scroll 1", "wait 2");
            Assert.Equal(70f, camera.position.y, 3);
            play.Run("scroll 5", "wait 3");
            Assert.Equal(40f, camera.position.y, 3);

            // While NotepadText has focus, neither the bottom edge nor the S key moves x. Clicking
            // Map alone leaves x at 1, and pointing at the bottom edge afterwards scrolls it to
            // 50.
            play.Run("click NotepadText", "point 960 1079", "wait 1", "key S");
            Assert.Equal(1f, camera.position.x, 3);
            play.Run("click Map", "wait 1");
            Assert.Equal(1f, camera.position.x, 3);
            play.Run("point 960 1079", "wait 1");
            Assert.Equal(50f, camera.position.x, 3);
        }
    }

    [Fact]
    public void TheHotkeysOpenTheirPanelsAndEscapeOpensAndClosesTheInGameMenu()
    {
        using (Play play = AfterTheOpening())
        {
            // Each hotkey is checked through its panel's flag. N and P both leave their panels on.
            play.Run("key J", "wait 0.5");
            Assert.True(Get<RightPanel>("RightPanel").isJournalPanelActive);
            play.Run("key C", "wait 0.5");
            Assert.True(Get<RightPanel>("RightPanel").isCodexPanelActive);
            play.Run("key N", "key P");
            Assert.True(Get<NewsPanel>("NewsPanel").isNewsPanelOn);
            Assert.True(Get<PoliticalConnectionsPanel>("PoliticalConnectionsPanel").isPoliticalConnectionsPanelOn);
            play.Run("key O");
            Assert.True(Get<OverviewPanel>("OverviewPanel").isOverviewPanelOn);

            // Escape toggles the in-game menu container on and off.
            Assert.Contains("InGameMenuContainer", play.Run("key Escape", "show"));
            Assert.True(Get<IngameMenu>("InGameMenu").isInGameMenuOn);
            Assert.DoesNotContain("InGameMenuContainer", play.Run("key Escape", "show"));
        }
    }
}
