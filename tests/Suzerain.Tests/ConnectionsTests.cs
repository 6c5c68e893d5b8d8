/*
 * Checks the construction markers over cities, with their progress sliders and notifications, and
 * the political connections panel, with its tabs, portraits and notification icons. Each test
 * drives the game through play.Run with clicks, keys and waits. It then reads scene objects found
 * by name or searches the text that "show" returns. Most tests start from
 * MapTests.AfterTheOpening. One edits the compressed game data before Start. A second play.Start
 * followed by Continue checks that the state reached survives a reload.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConnectionsTests
{
    /// <summary>
    /// Takes the first Slider under the named marker. A missing marker would fail here, so removed
    /// markers are checked with Assert.Null on Play.Find instead.
    /// </summary>
    static float Progress(string construction) { return Play.Find(construction).GetComponentInChildren<Slider>().value; }

    /// <summary>What the screen shows over the next seconds (the notifications come one after the other).</summary>
    static string Screens(Play play, int count)
    {
        string screens = "";
        // Each round waits 1.5 s and appends a dump, so a count of 10 covers about 15 s.
        // Notifications that show in any round end up in the joined text, which is why callers use
        // Contains.
        for (int i = 0; i < count; i++) screens += play.Run("wait 1.5", "show");
        return screens;
    }

    [Fact]
    public void AConstructionShowsOverItsCityMovesOnFromDialogueCompletesAndTheStartedOneMovesOnAfterAReload()
    {
        using (Play play = MapTests.AfterTheOpening())
        {
            play.Run("wait 2");
            Assert.Equal(0.25f, Progress("LachavenConstruction"));
            Assert.Equal(new Vector3(10, 5, -5), Play.Find("LachavenConstruction").transform.position);

            // Opening Metro Works raises Lachaven to 0.5. The three Space presses then remove the
            // Lachaven marker, create Holsord's at 0 and raise it to 0.25, in that order.
            play.Run("click Lachaven", "wait 3", "click Metro Works", "wait 2");
            Assert.Equal(0.5f, Progress("LachavenConstruction"));
            play.Run("key Space", "wait 0.5");
            Assert.Null(Play.Find("LachavenConstruction"));
            play.Run("key Space", "wait 0.5");
            Assert.Equal(0f, Progress("HolsordConstruction"));
            play.Run("key Space", "wait 0.5");
            Assert.Equal(0.25f, Progress("HolsordConstruction"));
            Assert.Equal(new Vector3(-20, 5, 10), Play.Find("HolsordConstruction").transform.position);
            // The panel's list holds only the live Holsord marker, so the completed one has left
            // the list as well as the scene.
            Assert.Equal(new[] { Play.Find("HolsordConstruction") }, Play.Find("ConstructionPanel").GetComponent<ConstructionPanel>().instantiatedConstructions);
            string screens = Screens(play, 10);
            Assert.Contains("NotificationTitle \"Construction Completed\"\n      NotificationText \"Lachaven Metro\"", screens);
            Assert.Contains("NotificationTitle \"Construction Progress Updated\"\n      NotificationText \"Holsord Port\"", screens);

            play.Start();
            play.Run("click Continue", "wait 7");
            Assert.Null(Play.Find("LachavenConstruction"));
            Assert.Equal(0.25f, Progress("HolsordConstruction"));
        }
    }

    [Fact]
    public void AProgressThatIsNoNumberEndsItsCommandAndTheConversationGoesOn()
    {
        using (Play play = new Play(copyGameData: true))
        {
            // The reader is disposed at the end of its using statement, before File.Create
            // truncates the same file for the rewrite. The replace turns the progress argument 0.5
            // into the word half.
            string database = Path.Combine(play.gameData, "Release", "SuzerainDatabase.json.gz");
            string json;
            using (StreamReader reader = new StreamReader(new GZipStream(File.OpenRead(database), CompressionMode.Decompress))) json = reader.ReadToEnd();
            using (StreamWriter writer = new StreamWriter(new GZipStream(File.Create(database), CompressionMode.Compress))) writer.Write(json.Replace("Lachaven Metro, 0.5", "Lachaven Metro, half"));
            // Start comes after the edit so the game loads the altered database.
            play.Start();
            MapTests.AfterTheOpening(play);
            play.Run("click Lachaven", "wait 3", "click Metro Works", "wait 2", "key Space", "wait 0.5");
            Assert.Null(Play.Find("LachavenConstruction"));
        }
    }

    [Fact]
    public void PoliticalConnectionsOpenSwitchTabsOpenPortraitEntriesAndKeepTheUpdatesOfTheirConditions()
    {
        using (Play play = MapTests.AfterTheOpening())
        {
            play.Run("key P");
            Assert.NotNull(Play.Find("PoliticalConnectionsPanelContainer"));
            play.Run("click LegislativeTab");
            Assert.NotNull(Play.Find("LegislativePanel"));
            Assert.Null(Play.Find("CabinetPanel"));
            Assert.Equal("Legislative", Play.Find("LegislativeTab").transform.Find("ClickedLabel").GetComponent<TMPro.TMP_Text>().text);
            play.Run("click Close");
            Assert.Null(Play.Find("PoliticalConnectionsPanelContainer"));
            string screen = play.Run("click Connections", "click CabinetTab", "click ChiefOfStaffPortrait", "wait 1", "show");
            Assert.Contains("CodexEntryTitle \"Petr Vectern\"", screen);
            Assert.Contains("Title \"Vacant\"", screen);
            play.Run("click Close");

            // Playing Metro Works to its end raises a Political Overview notification within the
            // next 16 rounds, about 24 s.
            play.Run("click Lachaven", "wait 3", "click Metro Works", "wait 2", "key Space", "wait 0.5", "key Space", "wait 0.5", "key Space", "wait 0.5", "key Space");
            Assert.Contains("NotificationTitle \"Political Overview\"\n      NotificationText \"Updated\"", Screens(play, 16));
            screen = play.Run("key P", "show");
            // The unvisited Legislative tab carries an icon. Opening it shows the new seat split
            // and clears every icon.
            Assert.Contains("LegislativeTab [ ]\n          Label \"Legislative\"\n          NotificationIcon <NotificationIcon>", screen);
            Assert.Contains("TransportMinisterPortrait [button] <Portraits/LucianGalade>\n          Title \"Lucian Galade\"", screen);
            screen = play.Run("click LegislativeTab", "show");
            Assert.Contains("Chamber <ChamberSplit>\n        NationalPartySeats \"28\"\n        OppositionSeats \"22\"", screen);
            Assert.DoesNotContain("NotificationIcon", screen);

            play.Start();
            screen = play.Run("click Continue", "wait 7", "key P", "show");
            Assert.Contains("Title \"Lucian Galade\"", screen);
            Assert.DoesNotContain("NotificationIcon", screen);
            Assert.Contains("NationalPartySeats \"28\"", play.Run("click LegislativeTab", "show"));
        }
    }
}
