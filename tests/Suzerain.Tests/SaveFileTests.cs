/*
 * Tests that the first load builds SaveGame.suze with one segment per base list, in the order of
 * baseFiles, together with a backup copy. A saved change then has to survive a restart, with
 * VariableManager rebuilding its lists from the save. A damaged segment in both the save and its
 * backup has to leave the other lists loaded. Each load goes through LoadLists, which needs a
 * running Play.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

public class SaveFileTests
{
    /// <summary>
    /// The order matters: segments must appear in the save in this order, because the test compares
    /// their found positions with the same positions sorted.
    /// </summary>
    static readonly string[] baseFiles =
    {
        "SuzerainUserSettings", "Conversations", "CodexEntries", "News", "JournalEntries", "CityDetails", "CountryDetails",
        "Reports", "CountryReports", "Constructions", "Policies", "Situations", "Conversants", "Bills", "Decisions",
    };

    /// <summary>
    /// Adds a fresh VariableManager to a new GameObject and runs one frame of play.game before
    /// callers read its lists.
    /// </summary>
    static VariableManager LoadLists(Play play)
    {
        VariableManager variableManager = new GameObject("VariableManager").AddComponent<VariableManager>();
        play.game.Frames(1);
        return variableManager;
    }

    [Fact]
    public void SaveFileIsBuiltFromTheBaseFilesAndKeepsASavedChange()
    {
        using (Play play = new Play())
        {
            VariableManager variableManager = LoadLists(play);

            string save = File.ReadAllText(Path.Combine(play.SaveDirectory, "SaveGame.suze"));
            // IndexOf returns -1 for a missing name, which the next assert rules out. If
            // Conversations came before SuzerainUserSettings, the sorted positions would differ
            // and the order check would fail.
            int[] segmentEnds = baseFiles.Select(b => save.IndexOf(b + "_Base.json")).ToArray();
            Assert.DoesNotContain(-1, segmentEnds);
            Assert.Equal(segmentEnds.OrderBy(i => i), segmentEnds);
            Assert.True(File.Exists(Path.Combine(play.SaveDirectory, "SaveGame_Backup.suze")));
            Assert.False(File.Exists(Path.Combine(play.SaveDirectory, "SuzerainDatabase.json")));

            Assert.True(DialogueManager.masterDatabase.actors.Find(a => a.Name == "Player").IsPlayer);
            Assert.True(DialogueManager.masterDatabase.actors.Find(a => a.Name == "Player_Italic").IsPlayer);
            Assert.Equal("Story/Turn01/Opening", variableManager.allConversations[0].conversationName);

            variableManager.allCodexEntries[0].isEnabled = true;
            variableManager.SaveCodexEntries(variableManager.allCodexEntries);
            // Policies are saved as an empty list and then saved again as the kept list, so after
            // the reload the last save must win with 3 policies. The empty situations list must
            // stay empty.
            List<Policy> policies = variableManager.allPolicies;
            variableManager.SavePolicies(new List<Policy>());
            variableManager.SaveSituations(new List<Situation>());
            variableManager.SavePolicies(policies);

            play.Start();
            // After a restart, a new VariableManager reads only what was saved.
            variableManager = LoadLists(play);
            Assert.True(variableManager.allCodexEntries[0].isEnabled);
            Assert.Equal("President Sworn In", variableManager.allNews[0].newsName);
            Assert.Equal("Lachaven", variableManager.allCityDetails[0].header);
            Assert.Equal("Metro Funding Bill", variableManager.allBills[0].billName);
            Assert.Equal(3, variableManager.allPolicies.Count);
            Assert.Empty(variableManager.allSituations);

            // A codex segment that can't be read, in the save and its backup, leaves the other lists loaded.
            foreach (string file in new[] { "SaveGame.suze", "SaveGame_Backup.suze" })
            {
                string path = Path.Combine(play.SaveDirectory, file);
                // Writing "{" right after the marker breaks that segment in both copies, so
                // neither the save nor the backup can supply it.
                File.WriteAllText(path, File.ReadAllText(path).Replace("Conversations_Base.json", "Conversations_Base.json{"));
            }
            play.Start();
            Assert.Equal("Lachaven", LoadLists(play).allCityDetails[0].header);
        }
    }
}
