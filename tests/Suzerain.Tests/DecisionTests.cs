/*
 * Checks decisions and bills taken from city hubs. It covers the Lua variables they set through
 * the Dialogue System, their done flags in the save, the grain effect that accompanies an open
 * decision, and how a minimised decision or bill disables other hub entries until it is resumed.
 * Tests start in month 2 after the opening conversation. One of them first edits the game data
 * before Start. Results come from DialogueLua variables, components found by name and the text
 * returned by "show".
 */
using System.IO;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

public class DecisionTests
{
    static T Get<T>(string name) { return Play.Find(name).GetComponent<T>(); }

    /// <summary>
    /// Reads a Lua variable as an integer, so effects can be checked as differences from values
    /// taken before a choice.
    /// </summary>
    static int Variable(string name) { return DialogueLua.GetVariable(name).AsInt; }

    [Fact]
    public void ADecisionTakenFromItsHubSetsItsVariablesIsSavedDoneClosesWithItsGrainAndCountsTowardTheMonthsEnd()
    {
        using (Play play = new Play(copyGameData: true))
        {
            // The capital budget made required: the month cannot end before it is taken.
            string decisions = Path.Combine(play.gameData, "Release", "Decisions_Base.json");
            // The match must equal the serialized text exactly, with no spaces around the colons.
            // Otherwise the file is left unchanged and Capital Budget stays optional.
            File.WriteAllText(decisions, File.ReadAllText(decisions).Replace("\"isDecisionOptional\":true,\"hubDecisionName\":\"Capital", "\"isDecisionOptional\":false,\"hubDecisionName\":\"Capital"));
            play.Start();
            MapTests.AfterTheOpening(play);
            // While the required decision is untaken, no EndMonth button appears.
            Assert.DoesNotContain("EndMonth", play.Run("show"));
            int budget = Variable("SuzVar.GovernmentBudget"), democratic = Variable("SuzVar.Democratic");
            string screen = play.Run("click Lachaven", "wait 3", "click Capital Budget", "wait 1", "show");
            Assert.Contains("DecisionName \"Capital Budget\"", screen);
            Assert.Contains("Title \"Schools\"", screen);
            // Metro Stations is not offered yet. It appears only after the Metro bill is signed,
            // as the bill test shows at its end.
            Assert.DoesNotContain("Metro Stations", screen);
            Assert.True(Get<GrainEffect>("GrainEffect").isGrainEffectOn);
            // Clicking the linked city name in the description opens its codex entry while the
            // decision panel stays shown.
            screen = play.Run("click DecisionDescription Lachaven", "wait 1", "show");
            Assert.Contains("CodexEntryTitle \"Lachaven\"", screen);
            Assert.Contains("DecisionPanel {Show}", screen);

            // Choosing Schools hides the panel and turns the grain off. It sets the option
            // variable and the Done condition, and lets the month end: budget down by 1,
            // Democratic up by 2.
            screen = play.Run("click Schools", "wait 3", "show");
            Assert.Contains("DecisionPanel {Hide}", screen);
            Assert.Contains("EndMonth [button]", screen);
            Assert.False(Get<GrainEffect>("GrainEffect").isGrainEffectOn);
            Assert.True(DialogueLua.GetVariable("DecisionsVar.Turn02_CapitalBudget_Schools").AsBool);
            Assert.Equal(budget - 1, Variable("SuzVar.GovernmentBudget"));
            Assert.Equal(democratic + 2, Variable("SuzVar.Democratic"));
            Assert.True(DialogueLua.GetVariable("GameCondition.Turn02_CapitalBudget_Done").AsBool);
            Assert.Contains("\"isDecisionDone\": true", MonthTests.Save(play));
            Assert.DoesNotContain("Capital Budget", play.Run("click Lachaven", "wait 3", "show"));
        }
    }

    [Fact]
    public void ASignedBillsConditionEnablesTheNextBillWhichIsVetoedAndCountsTowardTheMonthsEnd()
    {
        using (Play play = MapTests.AfterTheOpening())
        {
            // Held by reference so its bill list and counter can be read after later steps.
            TurnManager turnManager = Get<TurnManager>("TurnManager");
            int budget = Variable("SuzVar.GovernmentBudget"), capitalist = Variable("SuzVar.Capitalist");
            // Harbour Tax is absent from Holsord until the Metro bill's signed condition is met.
            Assert.DoesNotContain("Harbour Tax", play.Run("click Holsord", "wait 3", "show"));
            string screen = play.Run("click Map", "click Lachaven", "wait 3", "click Metro Funding", "wait 1", "click SignButton", "show");
            Assert.Contains("BillDescription \"Funds the <link><color=#998059>Lachaven</color></link> Metro.\"", screen);
            Assert.Contains("Confirm [button]", screen);
            play.Run("click Confirm", "wait 0.5");
            Assert.True(DialogueLua.GetVariable("BillsVar.Turn02_Metro_Signed").AsBool);
            Assert.False(DialogueLua.GetVariable("BillsVar.Turn02_Metro_Vetoed").AsBool);
            Assert.Equal(budget - 2, Variable("SuzVar.GovernmentBudget"));
            Assert.True(DialogueLua.GetVariable("GameCondition.Turn02_Metro_Done").AsBool);
            // Right after Confirm the next bill is not yet in the turn's list. It joins within the
            // following 3 s.
            Assert.DoesNotContain(turnManager.currentTurnBills, b => b.billName == "Harbour Tax Bill");

            play.Run("wait 3");
            Assert.Contains(turnManager.currentTurnBills, b => b.billName == "Harbour Tax Bill");
            // Veto then Back returns to the bill without vetoing, so it is still shown. Only the
            // later Veto with Confirm takes effect.
            screen = play.Run("click Holsord", "wait 3", "click Harbour Tax", "wait 1", "click VetoButton", "click Back", "show");
            Assert.Contains("BillName \"Harbour Tax Bill\"", screen);
            play.Run("click VetoButton", "click Confirm", "wait 3");
            Assert.True(DialogueLua.GetVariable("BillsVar.Turn02_HarbourTax_Vetoed").AsBool);
            Assert.Equal(capitalist + 1, Variable("SuzVar.Capitalist"));
            Assert.Equal(1, turnManager.billDoneCount);
            Assert.DoesNotContain("\"isBillDone\": false", MonthTests.Save(play));

            // Signing the Metro bill also opens the Metro Stations option in Capital Budget.
            Assert.Contains("Title \"Metro Stations\"", play.Run("click Lachaven", "wait 3", "click Capital Budget", "wait 1", "show"));
        }
    }

    [Fact]
    public void AMinimisedDecisionAndBillDisableTheHubsTriggersAndResumeOnTheirCityByClickAndSpace()
    {
        using (Play play = MapTests.AfterTheOpening())
        {
            Transform camera = Play.Find("MainCamera").transform;
            // Minimising leaves the decision pending. Other hubs show their entries disabled with
            // a tooltip, and the grain is off until it resumes.
            play.Run("click Lachaven", "wait 3", "click Capital Budget", "wait 1", "click MinimiseDecision", "wait 1");
            string screen = play.Run("click Holsord", "wait 3", "hover A New Railway", "show");
            Assert.Contains("DecisionName \"Capital Budget\"", screen);
            Assert.Contains("[button, disabled]", screen);
            Assert.Contains("Tooltip \"Current scene, bill, decision or panel needs to be finished to proceed.\"", screen);
            Assert.False(Get<GrainEffect>("GrainEffect").isGrainEffectOn);

            // The camera, on Wehlen, is not on its new target before it gets back to Lachaven.
            CameraController cameraController = Get<CameraController>("MainCamera");
            // ContinueDecision sends the camera back to Lachaven. It is still travelling at once
            // and arrives within 2 s, at height 40 over the city.
            play.Run("click Wehlen", "wait 3", "click Map", "click ContinueDecision");
            Assert.False(cameraController.isCameraOnTarget);
            screen = play.Run("wait 2", "show");
            Assert.True(cameraController.isCameraOnTarget);
            Assert.Contains("DecisionPanel {Show}", screen);
            Assert.Contains("ContinueDecisionPanel {Hide}", screen);
            Assert.Equal(new Vector3(10, 40, -5), camera.position);
            Assert.True(Get<GrainEffect>("GrainEffect").isGrainEffectOn);
            // Schools settles the decision so the bill can be opened next.
            play.Run("click Schools", "wait 3");

            play.Run("click Lachaven", "wait 3", "click Metro Funding", "wait 1", "click MinimiseBill", "wait 1", "click Holsord", "wait 3");
            // With a bill minimised, Space on the map resumes it the same way and brings the
            // camera back over Lachaven.
            screen = play.Run("click Map", "key Space", "wait 2", "show");
            Assert.Contains("BillPanel {Show}", screen);
            Assert.Contains("ContinueBillPanel {Hide}", screen);
            Assert.Equal(new Vector3(10, 40, -5), camera.position);
        }
    }
}
