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
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "suzerain-test-" + Guid.NewGuid().ToString("N"));
    public readonly string gameData;
    public Game game;
    StringWriter screen;

    public Play(string gameData = null)
    {
        this.gameData = gameData;
        Start();
    }

    public string SaveDirectory { get { return Path.Combine(dataPath, "Suzerain"); } }

    /// <summary>Starts the program (again) on the same save folder.</summary>
    public void Start()
    {
        screen = new StringWriter();
        game = new Game(dataPath, screen, gameData);
    }

    /// <summary>Types the commands; returns what the last command printed.</summary>
    public string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            screen.GetStringBuilder().Clear();
            game.Execute(command);
        }
        return screen.ToString();
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
