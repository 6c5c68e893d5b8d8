using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game played as a player plays it: the host's run on a new temporary save folder, with typed commands.
/// </summary>
public sealed class Play : IDisposable
{
    /// <summary>
    /// Each Play gets a new folder, deleted again on Dispose.
    /// </summary>
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "suzerain-test-" + Guid.NewGuid().ToString("N"));
    public readonly string gameData;
    public Game game;
    StringWriter screen;

    /// <summary>Starts the game on a new save folder; with copyGameData, on a copy of the game data that the test edits, then starts it.</summary>
    public Play(bool copyGameData = false)
    {
        // Without copyGameData the program starts at once. With it, it does not start, so the test
        // can edit the copy and then call Start.
        if (!copyGameData)
        {
            Start();
            return;
        }
        string assets = Path.Combine(RepositoryRoot(), "src", "Assets");
        // The copy keeps the Assets/StreamingAssets and Assets/Resources layout of the source.
        gameData = Path.Combine(dataPath, "Assets", "StreamingAssets");
        CopyDirectory(Path.Combine(assets, "StreamingAssets"), gameData);
        CopyDirectory(Path.Combine(assets, "Resources"), Path.Combine(dataPath, "Assets", "Resources"));
    }

    public string SaveDirectory { get { return Path.Combine(dataPath, "Suzerain"); } }

    static string RepositoryRoot()
    {
        // Walks up from the test output folder until src/Assets is found.
        string directory = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(directory, "src", "Assets"))) directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
        return directory;
    }

    static void CopyDirectory(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // No overwrite is needed, since the target folder is new for every Play.
            File.Copy(file, target);
        }
    }

    /// <summary>
    /// Tests read and write only the first settings entry.
    /// </summary>
    public static SuzerainUserSettings Settings { get { return PersistenceManager.instance.suzerainUserSettings[0]; } }

    /// <summary>Writes the month (and Lua text to restore) into the save, as playing up to it would have.</summary>
    public static void SaveTurn(int turnNo, string notes = "", string savedGameVariables = null)
    {
        // Written through the running program's PersistenceManager. A later Start reads it, as
        // ContinueAt does.
        Settings.turnNo = turnNo;
        Settings.playerNotepadNotes = notes;
        if (savedGameVariables != null) Settings.savedGameVariables = savedGameVariables;
        PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
    }

    /// <summary>A saved month, continued from the title screen: the month is loaded and its start has run.</summary>
    public void ContinueAt(int turnNo, string savedGameVariables = null)
    {
        SaveTurn(turnNo, "", savedGameVariables);
        Start();
        Run("click Continue", "wait 7");
    }

    /// <summary>Starts the program (again) on the same save folder (with debugMode, as --debug does).</summary>
    public void Start(bool debugMode = false)
    {
        screen = new StringWriter();
        game = new Game(dataPath, screen, gameData, debugMode);
    }

    /// <summary>Types the commands; returns what the last command printed.</summary>
    public string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Cleared before each command, so only the last command's output is returned.
            screen.GetStringBuilder().Clear();
            game.Execute(command);
        }
        return screen.ToString();
    }

    /// <summary>
    /// GameObject.Find returns only active objects.
    /// </summary>
    public static GameObject Find(string name) { return GameObject.Find(name); }

    public void Dispose()
    {
        // Settings, Find and EngineLoop are static, which is why the assembly runs tests one at a
        // time. Resetting here keeps one test's state out of the next.
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
