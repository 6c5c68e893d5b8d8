using System;
using System.IO;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run of the game for one test: the engine and the game's singletons are reset and the save folder
/// is a new temporary folder; the game data is the project's own StreamingAssets.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "suzerain-test-" + Guid.NewGuid().ToString("N"));

    public TestGame()
    {
        Restart();
        Application.streamingAssetsPath = Path.Combine(RepositoryRoot(), "src", "Assets", "StreamingAssets");
        Application.persistentDataPath = dataPath;
    }

    public string SaveDirectory { get { return Path.Combine(dataPath, "Suzerain"); } }

    /// <summary>Forget every object, as when the program starts again (the save folder stays).</summary>
    public void Restart()
    {
        EngineLoop.Reset();
        UnityEngine.SceneManagement.SceneManager.ClearRegistrations();
        GameManager.instance = null;
        PersistenceManager.instance = null;
        VolumeManager.instance = null;
    }

    /// <summary>Builds objects as a loading scene does, then runs their Awake and OnEnable.</summary>
    public void Build(Action builder)
    {
        EngineLoop.BeginLoading();
        builder();
        EngineLoop.EndLoading();
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame();
    }

    public void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds * 60) + 1); }

    static string RepositoryRoot()
    {
        string directory = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(directory, "src", "Assets", "StreamingAssets"))) directory = Path.GetDirectoryName(directory);
        return directory;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
