/*
 * Covers the map's city and country reports, their information panels and the overview panel in
 * month 2 after its opening, reading the screen, the colours of TextMeshPro texts and the saved
 * game file. Most tests start from AfterTheOpening, and map clicks are followed by waits so that
 * panels can open. The save is checked with regular expressions over its JSON text, where [^}]*
 * ties a field to the header or name earlier in the same object. ShownWithin polls once a second
 * because notifications wait in a queue. The last test switches variables off through the debug
 * console and checks both the overview lists and the save.
 */
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class ReportsTests
{
    /// <summary>
    /// The month-2 opening played through Response1, with 3 seconds for it to close.
    /// </summary>
    static readonly string[] TheOpening = { "key Space", "click DialogueBox", "key Space", "key Space", "click Response1", "key Space", "wait 3" };
    /// <summary>
    /// Opens Rumburg on the map and plays its Trade Offer conversation through three advances.
    /// </summary>
    static readonly string[] TheTradeOffer = { "click Rumburg", "wait 3", "click Trade Offer", "key Space", "key Space", "key Space", "wait 3" };

    static Play AfterTheOpening()
    {
        Play play = new Play();
        play.ContinueAt(2);
        play.Run(TheOpening);
        return play;
    }

    /// <summary>
    /// Matches against the whole main save; [^}]* keeps a match inside one JSON object as long as
    /// that object has no nested braces.
    /// </summary>
    static bool Saved(Play play, string pattern)
    {
        return Regex.IsMatch(File.ReadAllText(Path.Combine(play.SaveDirectory, "SaveGame.suze")), pattern);
    }

    /// <summary>Lets the game run until the screen shows the text (notifications wait in a queue), at most the given seconds.</summary>
    static bool ShownWithin(Play play, string text, int seconds)
    {
        // Each pass waits one second and then reads the screen, so with 12 the text must appear
        // within twelve passes. With 0 it returns false without running anything.
        for (int second = 0; second < seconds; second++) if (play.Run("wait 1", "show").Contains(text)) return true;
        return false;
    }

    /// <summary>
    /// Gets the colour of the named TextMeshPro text, to compare with the colour fields that the
    /// panels expose.
    /// </summary>
    static Color TextColor(string name) { return Play.Find(name).GetComponent<TMP_Text>().color; }

    [Fact]
    public void CityAndCountryReportsAreOfferedByTheirVariableReadWithCodexLinksAndDoneInTheSave()
    {
        using (Play play = AfterTheOpening())
        {
            // Reading the report shows its codex links as coloured link text and at once marks it
            // done in the save.
            string screen = play.Run("click Holsord", "wait 3", "click Read the report from Holsord", "wait 1", "show");
            Assert.Contains("HeaderText \"SUBJECT: Railway Survey\"", screen);
            Assert.Contains("from <link><color=#998059>Lachaven</color></link> to", screen);
            Assert.True(Saved(play, "\"Railway Survey\"[^}]*\"isReportDone\": true"));
            Assert.Contains("CodexEntryTitle \"Lachaven\"", play.Run("click ReportText Lachaven", "wait 1", "show"));
            // Once closed, the report is no longer offered when Holsord is opened again.
            screen = play.Run("click CloseReport", "key C", "wait 1", "click Holsord", "wait 3", "show");
            Assert.DoesNotContain("Railway Survey", screen);

            // Rumburg's report appears only after Border Talks has been played.
            Assert.DoesNotContain("Closed Crossings", play.Run("click Rumburg", "wait 3", "show"));
            play.Run("click Border Talks", "key Space", "key Space", "wait 2", "click Rumburg", "wait 3", "click Read the report from Rumburg", "wait 1");
            Assert.Contains("The <link><color=#998059>Cabinet</color></link> will", play.Run("show"));
            Assert.True(Saved(play, "\"Closed Crossings\"[^}]*\"isReportDone\": true"));
            Assert.DoesNotContain("Closed Crossings", play.Run("click CloseCountryReport", "wait 1", "click Rumburg", "wait 3", "show"));
        }
        using (Play play = AfterTheOpening())
        {
            // Closed at once, before the report is marked done, it is done all the same.
            play.Run("click Holsord", "wait 3", "click Read the report from Holsord", "click CloseReport", "wait 1");
            Assert.True(Saved(play, "\"Railway Survey\"[^}]*\"isReportDone\": true"));
            Assert.DoesNotContain("Railway Survey", play.Run("click Holsord", "wait 3", "show"));
        }
    }

    [Fact]
    public void TheInformationPanelsShowTheCityAndTheCountryWithRanksColoursSpritesAndMilitaryFromLua()
    {
        using (Play play = AfterTheOpening())
        {
            string screen = play.Run("click Holsord", "wait 3", "click CityInformation", "wait 1", "show");
            // The city fields are printed in this order, and the subheader takes the panel's
            // Greater Holsord colour.
            Assert.Contains("CityHeader \"Holsord\"\n      CitySubheader \"Industrial heart of Sordland\"\n      CityDescription \"Factories and railways.\"\n"
                + "      CityPopulation \"0.9 Million\"\n      CityPopulationRank \"2\"\n      CityGdp \"SR 18 Billion\"\n      CityGdpRank \"2\"", screen);
            Assert.Contains("SoundEffects (one-shot HolsordAmbience)", screen);
            Assert.Equal(Play.Find("CityInformationPanel").GetComponent<CityInformationPanel>().greaterHolsordColor, TextColor("CitySubheader"));

            screen = play.Run("click CloseCityInformation", "wait 1", "click Rumburg", "wait 3", "click CountryInformation", "wait 1", "show");
            // Rumburg's military takes the bad-relations colour and its neutral relationship takes
            // the neutral colour.
            Assert.Contains("CountryMilitary \"Overwhelming\"", screen);
            Assert.Contains("CountryRelationship \"Neutral\"\n      CountryBanner <RumburgBanner>\n      CountryAvatar <RumburgAvatar>", screen);
            CountryInformationPanel panel = Play.Find("CountryInformationPanel").GetComponent<CountryInformationPanel>();
            Assert.Equal(panel.neutralRelationsColor, TextColor("CountryRelationship"));
            Assert.Equal(panel.badRelationsColor, TextColor("CountryMilitary"));

            play.Run("click CloseCountryInformation", "wait 1", "click Wehlen", "wait 3", "click CountryInformation", "wait 1");
            // Wehlen shows a weak military and a good relationship, coloured by the same panel.
            Assert.Equal("Weak", Play.Find("CountryMilitary").GetComponent<TMP_Text>().text);
            Assert.Equal(panel.goodRelationsColor, TextColor("CountryRelationship"));
        }
    }

    [Fact]
    public void TheDialogueCommandsChangeTheCityAndTheCountryInTheSaveAndInThePanelsWithARelationshipNotification()
    {
        using (Play play = AfterTheOpening())
        {
            play.Run("click Rumburg", "wait 3", "click Trade Offer");
            // The notification may wait behind others, so up to 12 seconds are allowed.
            Assert.True(ShownWithin(play, "NotificationTitle \"Country Relationship Updated\"\n      NotificationText \"Rumburg\"", 12));
            play.Run("key Space", "key Space", "key Space", "wait 2");
            // The saved city fields hold bare numbers, such as "2.5" and "45", while the country
            // fields hold display text, such as "21,500,000" and "$320 billion".
            Assert.True(Saved(play, "\"header\": \"Holsord\"[^}]*\"description\": \"Factories, railways and a new trade road.\",\\s*\"population\": \"2.5\",\\s*\"populationRank\": \"1\",\\s*\"gdp\": \"45\""));
            Assert.True(Saved(play, "\"header\": \"Rumburg\"[^}]*\"population\": \"21,500,000\",\\s*\"gdp\": \"\\$320 billion\"[^}]*\"relationship\": \"Good\""));

            string screen = play.Run("click Holsord", "wait 3", "click CityInformation", "wait 1", "show");
            // The city panel formats the saved values, so population 2.5 shows as "2.5 Million"
            // and gdp 45 as "SR 45 Billion". The country values are shown as saved.
            Assert.Contains("CityDescription \"Factories, railways and a new trade road.\"\n      CityPopulation \"2.5 Million\"\n      CityPopulationRank \"1\"\n      CityGdp \"SR 45 Billion\"", screen);
            screen = play.Run("click CloseCityInformation", "wait 1", "click Rumburg", "wait 3", "click CountryInformation", "wait 1", "show");
            Assert.Contains("CountryDescription \"Sordland's northern neighbour, now a trading partner.\"\n      CountryPopulation \"21,500,000\"\n      CountryGdp \"$320 billion\"", screen);
            // After the trade offer the military reading has changed from Overwhelming to
            // Equivalent.
            Assert.Contains("CountryMilitary \"Equivalent\"", screen);
            Assert.Contains("CountryRelationship \"Good\"", screen);
        }
    }

    [Fact]
    public void TheOverviewListsPoliciesAndSituationsByTheirVariablesSortedWithNotificationsTabsAndDescriptions()
    {
        using (Play play = AfterTheOpening())
        {
            // The Order tab lists policies and then situations, and the selected first item's
            // description is shown.
            string screen = play.Run("key O", "wait 1", "click OrderTab", "show");
            Assert.Contains("OrderPanel\n        Policies\n          Content\n            Curfew \"Curfew\"\n              SelectedIcon <SelectedIcon>\n        Situations\n          Content\n            Protests \"Protests\"", screen);
            Assert.Contains("OverviewItemDescription \"The streets close at ten.\"", screen);
            // Protests takes the medium-severity colour.
            Assert.Equal((Color)Play.Find("OverviewPanel").GetComponent<OverviewPanel>().mediumSeveritySituationColor, TextColor("Protests"));
            // Both the close button and a second O close the overview.
            Assert.DoesNotContain("OverviewPanelContainer", play.Run("click CloseOverview", "wait 1", "show"));
            play.Run("key O", "wait 1");
            Assert.DoesNotContain("OverviewPanelContainer", play.Run("key O", "wait 1", "show"));

            // After the trade offer, new Economy items appear, the overview button pulses and a
            // notification is queued.
            play.Run(TheTradeOffer);
            Assert.Contains("OverviewButton [button]\n      Text \"Overview\"\n      NotificationPulse {Pulsate}", play.Run("show"));
            Assert.True(ShownWithin(play, "NotificationTitle \"Overview Panel\"", 15));
            screen = play.Run("key O", "wait 1", "show");
            Assert.Contains("EconomyTab [ ]\n          Label \"Economy\"\n          NotificationIcon <NotificationIcon>", screen);
            screen = play.Run("click EconomyTab", "show");
            Assert.Contains("Free Trade \"Free Trade\"\n              SelectedIcon <SelectedIcon>", screen);
            // Situations are listed sorted, with Inflation before Strikes, and the new one carries
            // a notification icon.
            Assert.Contains("Situations\n          Content\n            Inflation \"Inflation\"\n              NotificationIcon <NotificationIcon>\n            Strikes \"Strikes\"", screen);
            Assert.DoesNotContain("OrderPanel", screen);
            // Clicking an item underlines its name, moves the selected icon to it and shows its
            // description.
            screen = play.Run("click Inflation", "show");
            Assert.Contains("OverviewItemName \"Inflation\"\n        OverviewItemDescription \"Prices rise every week.\"", screen);
            Assert.Contains("Inflation \"<u>Inflation</u>\"\n              SelectedIcon <SelectedIcon>", screen);
        }
    }

    [Fact]
    public void PoliciesAndSituationsWhoseVariablesStopHoldingLeaveTheOverviewAndTheSave()
    {
        using (Play play = new Play())
        {
            Play.SaveTurn(2);
            play.Start(debugMode: true);
            // The console sets both variables to false. The economy panel then drops both items
            // and the save marks them disabled.
            play.Run("click Continue", "wait 7", "key BackQuote", "type SituationsVar.Economy_Strikes = false", "key Return", "type PoliciesVar.Economy_FlatTax = false", "key Return", "key BackQuote", "wait 1");
            OverviewCategoryPanel economy = Play.Find("OverviewPanel").GetComponent<OverviewPanel>().economyPanel;
            Assert.Empty(economy.instantiatedPanelPolicies);
            Assert.Empty(economy.instantiatedPanelSituations);
            Assert.Empty(economy.panelSituations);
            Assert.True(Saved(play, "\"Strikes\"[^}]*\"isEnabled\": false"));
            Assert.True(Saved(play, "\"Flat Tax\"[^}]*\"isEnabled\": false"));
        }
    }
}
