/*
 * Exercises the policy panels that the month-2 agenda conversation opens, each reached through
 * Agenda with a different response. The tests check toggles, sliders, tooltips, Lua variables and
 * the panel state that survives a restart. Agenda and Reload both start the game in debug mode,
 * and Agenda uses the console, opened and closed with BackQuote, to start the agenda conversation
 * directly. Reload quits and starts again on the same save folder, so a test can see what comes
 * back at month start and what is over for good.
 */
using PixelCrushers.DialogueSystem;
using Xunit;

public class PolicyTests
{
    /// <summary>Month 2 after its opening; the console starts the agenda conversation, whose response opens a policy panel.</summary>
    static Play Agenda(string response)
    {
        // new Play() starts a game, so the static SaveTurn has settings to write to before the
        // restart in debug mode.
        Play play = new Play();
        Play.SaveTurn(2);
        play.Start(debugMode: true);
        // Plays the month-2 opening with Response1 and lets it close, then types the console
        // command for Policy/Agenda, advances once and clicks the given response. The last
        // 2-second wait lets the panel open.
        play.Run("click Continue", "wait 7", "key Space", "click DialogueBox", "key Space", "key Space", "click Response1", "key Space", "wait 3",
            "key BackQuote", "type start-conversation Policy/Agenda", "key Return", "key BackQuote", "wait 1", "key Space", "click " + response, "wait 2");
        return play;
    }

    /// <summary>Quits and continues the saved game: the month starts again (a panel in progress reopens after OnTurnStart's delay).</summary>
    static string Reload(Play play)
    {
        // The running game is quit before a new one is started on the same save folder.
        play.Run("quit");
        play.Start(debugMode: true);
        // Twelve seconds, longer than ContinueAt's seven, cover the delay before a panel in
        // progress reopens.
        return play.Run("click Continue", "wait 12", "show");
    }

    /// <summary>
    /// Reads a Lua variable through the Dialogue System as a boolean.
    /// </summary>
    static bool Variable(string name) { return DialogueLua.GetVariable(name).AsBool; }

    /// <summary>
    /// Each row gives the agenda response, the path's panel prefix, two sections with one choice
    /// each, and a line of the follow-up conversation. Variable names are built as
    /// ReformsVar.&lt;path&gt;_&lt;section&gt;_&lt;choice&gt;, for example
    /// ReformsVar.Dictator_Assembly_Advisory.
    /// </summary>
    [Theory]
    [InlineData("Response2", "Reformist", "Terms", "TwoTerms", "Courts", "Independent", "The reformed constitution goes to a referendum.")]
    [InlineData("Response3", "Dictator", "Assembly", "Advisory", "Succession", "Appointed", "The new constitution takes effect.")]
    [InlineData("Response4", "EmergencyAct", "Measures", "Censorship", "Duration", "Indefinite", "The emergency decree is announced.")]
    public void AConstitutionalPathGoesThroughItsSectionsSavesTheirTogglesAndItsFollowUpEndsForGood(string response, string path, string first, string firstChoice, string second, string secondChoice, string followUp)
    {
        using (Play play = Agenda(response))
        {
            string screen = play.Run("show");
            Assert.Contains(path + "Panel {Show}", screen);
            // Only the first section is on screen, and its Confirm stays disabled until a choice
            // is made.
            Assert.Contains(first + "Confirm [button, disabled]", screen);
            Assert.DoesNotContain(second + "Section", screen);
            screen = play.Run("click " + first + firstChoice, "click " + first + "Confirm", "show");
            Assert.True(Variable("ReformsVar." + path + "_" + first + "_" + firstChoice));
            // Confirming sets the choice's variable and removes the section so the next one can be
            // filled in.
            Assert.DoesNotContain(first + "Section", screen);
            // The path's Done button and then the dialog's Confirm close the panel and start the
            // follow-up conversation.
            play.Run("click " + second + secondChoice, "click " + second + "Confirm", "click " + path + "Done", "click Confirm", "wait 1");
            Assert.True(Variable("ReformsVar." + path + "_" + second + "_" + secondChoice));
            Assert.Contains(followUp, play.Run("show"));
            // While the follow-up is unfinished, it comes back after a reload.
            Assert.Contains(followUp, Reload(play));
            // One Space finishes the follow-up, and after another reload neither it nor the panel
            // returns.
            play.Run("key Space", "wait 2");
            screen = Reload(play);
            Assert.DoesNotContain(followUp, screen);
            Assert.DoesNotContain(path + "Panel {Show}", screen);
        }
    }

    [Fact]
    public void MartialLawGreysOutTheCurfewAndHidesTheShortDuration()
    {
        using (Play play = Agenda("Response4"))
        {
            // Curfew was checked first, yet after martial law it shows unchecked and disabled,
            // while censorship stays checked.
            string screen = play.Run("click MeasuresCurfew", "click MeasuresCensorship", "click MeasuresMartialLaw", "show");
            Assert.Contains("MeasuresCurfew [ , disabled]", screen);
            Assert.Contains("MeasuresCensorship [x]", screen);
            // Once the measures are confirmed with martial law, the three-month duration is not
            // offered.
            Assert.DoesNotContain("DurationThreeMonths", play.Run("click MeasuresConfirm", "show"));
        }
    }

    [Fact]
    public void PresidentialPowersAllowThreeLockTheConditionedOneWithItsTooltipAndSetTheChosenVariables()
    {
        using (Play play = Agenda("Response5"))
        {
            // Hovering a locked power shows the condition it needs as a tooltip.
            string screen = play.Run("hover BergiaSpecialZone", "show");
            Assert.Contains("BergiaSpecialZone [ , disabled]", screen);
            Assert.Contains("Tooltip \"Needs the stronger decree law.\"", screen);
            // With three powers checked, a fourth is disabled and its tooltip gives the limit.
            // Unchecking TaxHoliday frees it again, but the conditioned power stays locked.
            screen = play.Run("click FreeMedicine", "click PressCouncil", "click TaxHoliday", "hover RuralEducationInstitutes", "show");
            Assert.Contains("RuralEducationInstitutes [ , disabled]", screen);
            Assert.Contains("Tooltip \"At most three powers.\"", screen);
            screen = play.Run("click TaxHoliday", "show");
            Assert.Contains("RuralEducationInstitutes [ ]", screen);
            Assert.Contains("BergiaSpecialZone [ , disabled]", screen);
            play.Run("click RuralEducationInstitutes", "click PowersDone", "click Confirm", "wait 1");
            // The variable names carry a tier, Default or Weak, and the unchecked TaxHoliday stays
            // false.
            Assert.True(Variable("ReformsVar.PresiPower_Default_RuralEducationInstitutes"));
            Assert.True(Variable("ReformsVar.PresiPower_Weak_FreeMedicine"));
            Assert.False(Variable("ReformsVar.PresiPower_Default_TaxHoliday"));
            // After Confirm the powers state is saved as ConversationInProgress while the
            // follow-up line is on screen.
            Assert.Equal("ConversationInProgress", Play.Settings.presidentialPowersState);
            Assert.Contains("Your decree powers are set.", play.Run("show"));
        }
    }

    [Fact]
    public void PrivatisationSlidersWriteTheirVariablesAndDoneWaitsForAChangeAndACompanysCodexButtonOpensItsEntry()
    {
        using (Play play = Agenda("Response6"))
        {
            // Done starts disabled and is enabled by the first slider change.
            Assert.Contains("PrivatisationDone [button, disabled]", play.Run("show"));
            // The slider value goes straight into the ownership variable, and a value of 3 reads
            // as Fully Privatised.
            string screen = play.Run("set NedamSlider 3", "show");
            Assert.Contains("NedamSliderText \"Fully Privatised\"", screen);
            Assert.Contains("PrivatisationDone [button]", screen);
            Assert.Equal(3, DialogueLua.GetVariable("PoliciesVar.Nedam_Ownership").AsInt);
            play.Run("click PrivatisationDone", "click Confirm", "wait 1");
            Assert.Contains("The ministry will carry out your plan.", play.Run("show"));
        }
        // Response7 opens the nationalisation page instead of privatisation; a value of 1 on its
        // slider reads Minority State Owned and enables Done.
        using (Play play = Agenda("Response7"))
        {
            string screen = play.Run("set HOSSlider 1", "show");
            Assert.DoesNotContain("PrivatisationPage", screen);
            Assert.Contains("HOSSliderText \"Minority State Owned\"", screen);
            Assert.Contains("NationalisationDone [button]", screen);
            // The codex button opens the company's entry while the nationalisation page stays on
            // screen.
            screen = play.Run("click BergiaSteelCodex", "show");
            Assert.Contains("CodexEntryTitle \"Bergia Steel\"", screen);
            Assert.Contains("NationalisationPage", screen);
        }
    }

    [Fact]
    public void TheBudgetShowsTheCurrentBudgetIsMinimisedAndResumedAndItsChoicesSetTheirVariables()
    {
        using (Play play = Agenda("Response1"))
        {
            // Minimising hides the panel but keeps its title, and the two choices survive it.
            string screen = play.Run("click EducationCut", "click MilitaryIncrease", "click MinimiseBudget", "show");
            Assert.Contains("PanelTitle \"Budget\"", screen);
            Assert.Contains("BudgetPanel {Hide}", screen);
            screen = play.Run("click ContinuePolicy", "show");
            // After resuming, the two choices show a current budget of 8.
            Assert.Contains("CurrentBudget \"8\"", screen);
            Assert.Contains("MilitaryIncrease [x]", screen);
            // Military_Maintain is false because Increase was chosen for military.
            play.Run("click BudgetDone", "click Confirm", "wait 1");
            Assert.True(Variable("BudgetVar.Education_Cut"));
            Assert.False(Variable("BudgetVar.Military_Maintain"));
            Assert.Contains("The budget goes to the assembly.", play.Run("show"));
        }
    }

    [Fact]
    public void APanelMinimisedIsResumedFromTheContinueBarAndOneLeftOpenReopensAtMonthStart()
    {
        using (Play play = Agenda("Response2"))
        {
            // Minimising keeps the panel's title on screen, and ContinuePolicy shows the panel
            // again.
            Assert.Contains("PanelTitle \"Constitutional Changes\"", play.Run("click MinimiseReformist", "show"));
            Assert.Contains("ReformistPanel {Show}", play.Run("click ContinuePolicy", "show"));
            // A panel left open reopens after a reload, back at its first section.
            string screen = Reload(play);
            Assert.Contains("ReformistPanel {Show}", screen);
            Assert.Contains("TermsSection", screen);
        }
    }
}
