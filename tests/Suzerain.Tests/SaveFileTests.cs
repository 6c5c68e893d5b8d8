using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

public class SaveFileTests
{
    static readonly string[] baseFiles =
    {
        "SuzerainUserSettings", "Conversations", "CodexEntries", "News", "JournalEntries", "CityDetails", "CountryDetails",
        "Reports", "CountryReports", "Constructions", "Policies", "Situations", "Conversants", "Bills", "Decisions",
    };

    static VariableManager StartGame(TestGame game)
    {
        VariableManager variableManager = null;
        game.Build(() =>
        {
            new GameObject("GameManager", typeof(GameManager));
            new GameObject("PersistenceManager", typeof(PersistenceManager), typeof(HotfixManager));
            variableManager = new GameObject("VariableManager", typeof(VariableManager)).GetComponent<VariableManager>();
        });
        game.Frames(1);
        return variableManager;
    }

    [Fact]
    public void SaveFileIsBuiltFromTheBaseFilesAndKeepsASavedChange()
    {
        using (TestGame game = new TestGame())
        {
            VariableManager variableManager = StartGame(game);

            string save = File.ReadAllText(Path.Combine(game.SaveDirectory, "SaveGame.suze"));
            int[] segmentEnds = baseFiles.Select(b => save.IndexOf(b + "_Base.json")).ToArray();
            Assert.DoesNotContain(-1, segmentEnds);
            Assert.Equal(segmentEnds.OrderBy(i => i), segmentEnds);
            Assert.True(File.Exists(Path.Combine(game.SaveDirectory, "SaveGame_Backup.suze")));
            Assert.False(File.Exists(Path.Combine(game.SaveDirectory, "SuzerainDatabase.json")));

            Assert.True(DialogueManager.masterDatabase.actors.Find(a => a.Name == "Player").IsPlayer);
            Assert.True(DialogueManager.masterDatabase.actors.Find(a => a.Name == "Player_Italic").IsPlayer);
            Assert.Equal("Story/Turn01/Opening", variableManager.allConversations[0].conversationName);
            Assert.Equal(-1, PersistenceManager.instance.suzerainUserSettings[0].turnNo);
            Assert.Equal("1.0.0", PersistenceManager.instance.suzerainUserSettings[0].currentSuzerainVersion);

            variableManager.allCodexEntries[0].isEnabled = true;
            variableManager.SaveCodexEntries(variableManager.allCodexEntries);

            game.Restart();
            variableManager = StartGame(game);
            Assert.True(variableManager.allCodexEntries[0].isEnabled);
            Assert.Equal("President Sworn In", variableManager.allNews.Single().newsName);
            Assert.Equal("Lachaven", variableManager.allCityDetails.Single().header);
            Assert.Equal("Metro Funding Bill", variableManager.allBills.Single().billName);
        }
    }
}
