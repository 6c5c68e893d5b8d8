using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The program's start, in Unity's place: sets the game's folders, registers the scenes, loads the title
    /// screen and runs frames, reading one typed command a line from standard input.
    /// Usage: dotnet run --project host [--data DIR] [--debug]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data") dataPath = Path.GetFullPath(args[i + 1]);
            }

            Game game = new Game(dataPath, Console.Out, null, Array.IndexOf(args, "--debug") >= 0);
            string line;
            while (!game.Ended && (line = Console.ReadLine()) != null)
            {
                game.Execute(line);
            }
            game.Stop();
            return 0;
        }
    }
}
