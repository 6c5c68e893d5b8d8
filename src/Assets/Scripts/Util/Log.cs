/*
 * Writes timestamped log lines to errorLog.txt in a per-build folder under
 * Application.persistentDataPath, and the GameManager's logging level decides what is written.
 * Error writes at every level except None, while Info writes only at the Info level. In debug mode
 * both echo the line to the DebugConsolePanel when one is found by name, and Error also sends it
 * to the Unity console. Both need GameManager and PersistenceManager instances to exist.
 */
using System;
using System.IO;
using UnityEngine;

public static class Log
{
    public static void Error(string message)
    {
        if (GameManager.instance.loggingLevel != LoggingLevel.None)
        {
            string datedMessage = DateTime.Now + " - " + "ERROR: " + message;

            if (GameManager.instance.isDebugModeOn)
            {
                if (GameObject.Find("DebugConsolePanel") != null && GameObject.Find("DebugConsolePanel").GetComponent<DebugConsolePanel>() != null)
                {
                    GameObject.Find("DebugConsolePanel").GetComponent<DebugConsolePanel>().LogText(datedMessage);
                }

                Debug.LogError(datedMessage);
            }

            if (!File.Exists(ErrorFilePath()))
            {
                // The stream from File.Create is disposed at once, so the file is free to be
                // opened for appending below.
                File.Create(ErrorFilePath()).Dispose();
            }

            // The true argument opens the file in append mode, which keeps earlier entries; Info
            // lines go to this same file.
            using (TextWriter tw = new StreamWriter(ErrorFilePath(), true))
            {
                tw.WriteLine(datedMessage);
                tw.Close();
            }
        }
    }

    public static void Info(string message)
    {
        if (GameManager.instance.loggingLevel == LoggingLevel.Info)
        {
            string datedMessage = DateTime.Now + " - " + "INFO: " + message;

            if (GameManager.instance.isDebugModeOn)
            {
                if (GameObject.Find("DebugConsolePanel") != null && GameObject.Find("DebugConsolePanel").GetComponent<DebugConsolePanel>() != null)
                {
                    GameObject.Find("DebugConsolePanel").GetComponent<DebugConsolePanel>().LogText(datedMessage);
                }
            }

            if (!File.Exists(ErrorFilePath()))
            {
                File.Create(ErrorFilePath()).Dispose();
            }

            using (TextWriter tw = new StreamWriter(ErrorFilePath(), true))
            {
                tw.WriteLine(datedMessage);
                tw.Close();
            }
        }
    }

    private static string ErrorFilePath()
    {
        string appDataFolder = "";

        // The folder depends on the build mode, with Demo and Release each getting their own
        // subfolder, and it is created when missing.
        if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Demo")
        {
            appDataFolder = Path.Combine(Application.persistentDataPath, "SuzerainDemo");
        }

        if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Release")
        {
            appDataFolder = Path.Combine(Application.persistentDataPath, "Suzerain");
        }

        if (!Directory.Exists(appDataFolder))
        {
            Directory.CreateDirectory(appDataFolder);
        }

        return Path.Combine(appDataFolder, "errorLog.txt");
    }
}
