using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps all save data in one file (SaveGame.suze) that holds each base JSON segment followed by
/// that base file's name, which acts as a segment marker. It also builds the dialogue database from
/// a gzipped JSON file.
/// </summary>
public class PersistenceManager : MonoBehaviour
{
    public static PersistenceManager instance;

    public SuzerainBuildConfiguration suzerainBuildConfiguration;

    public List<SuzerainVersion> suzerainVersions;
    public string suzerainVersionsPath;
    public List<SuzerainUserSettings> suzerainUserSettings;

    string saveDirectory;
    string saveFilePath;
    string saveFileContent;
    string saveFileBackupPath;
    string lastPlaythroughSaveFilePath;

    public string suzerainUserSettingsBasePath;
    public string conversationsBasePath;
    public string codexEntriesBasePath;
    public string newsBasePath;
    public string journalEntriesBasePath;
    public string cityDetailsBasePath;
    public string countryDetailsBasePath;
    public string reportsBasePath;
    public string countryReportsBasePath;
    public string constructionsBasePath;
    public string policiesBasePath;
    public string situationsBasePath;
    public string conversantsBasePath;
    public string billsBasePath;
    public string decisionBasePath;

    List<string> allBasePaths = new List<string>();

    public DialogueDatabase dialogueDatabase;
    public string streamingAssetsDialogueDatabaseZipPath;
    public string persistentDialogueDatabaseZipPath;
    public string persistentDialogueDatabaseJSONPath;

    /// <summary>
    /// Initialize the singleton instance for 'PersistenceManager' without duplicates and don't destroy loaded scene.
    /// </summary>
    void Awake()
    {
        // The first instance becomes the singleton and survives scene loads. Later copies destroy
        // themselves before they touch any files.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }

        try
        {
            // This must run first, because its mode value chooses every path that the following
            // steps use.
            InitializeSuzerainBuildConfiguration();

            InitializePersistenceManager();

            // The JSON database is only built when no database is already assigned to this
            // component.
            DialogueManager.ResetDatabase(DatabaseResetOptions.KeepAllLoaded);
            if (dialogueDatabase == null)
            {
                InitializeDialogueDatabase();
            }
        }
        catch (Exception ex)
        {
            // Only the stack trace is logged. An exception in any step skips all the steps after
            // it.
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Initialize the build configuration options for the game and determine where to store the saved game file location.
    /// </summary>
    void InitializeSuzerainBuildConfiguration()
    {
        string suzerainBuildConfigurationPath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "SuzerainBuildConfiguration.json");
        // This needs at least one entry. A missing file gives an empty list, and [0] then throws
        // into Awake's catch.
        suzerainBuildConfiguration = LoadSuzerainBuildConfiguration(suzerainBuildConfigurationPath)[0];
    }

    /// <summary>
    /// Initialize the directory structure for the persistent save files (JSON, Database Zip and Database JSON)
    /// </summary>
    void InitializePersistenceManager()
    {
        // Set the appropriate directory in which the database files will be saved, depending on mode (Release, Demo).
        if (suzerainBuildConfiguration.mode == "Demo")
        {
            saveDirectory = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "SuzerainDemo");

            // Demo and Release differ only in the save folder, the StreamingAssets subfolder and
            // the versions file name. Base file names are identical in both, so save-file markers
            // are the same.
            suzerainVersionsPath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "SuzerainDemoVersions.json");
            suzerainUserSettingsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "SuzerainUserSettings_Base.json");
            conversationsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Conversations_Base.json");
            codexEntriesBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "CodexEntries_Base.json");
            newsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "News_Base.json");
            journalEntriesBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "JournalEntries_Base.json");
            cityDetailsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "CityDetails_Base.json");
            countryDetailsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "CountryDetails_Base.json");
            reportsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Reports_Base.json");
            countryReportsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "CountryReports_Base.json");
            constructionsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Constructions_Base.json");
            policiesBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Policies_Base.json");
            situationsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Situations_Base.json");
            conversantsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Conversants_Base.json");
            billsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Bills_Base.json");
            decisionBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "Decisions_Base.json");

            streamingAssetsDialogueDatabaseZipPath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Demo", "SuzerainDatabase.json.gz");
        }
        else if (suzerainBuildConfiguration.mode == "Release")
        {
            saveDirectory = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Suzerain");

            suzerainVersionsPath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "SuzerainVersions.json");
            suzerainUserSettingsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "SuzerainUserSettings_Base.json");
            conversationsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Conversations_Base.json");
            codexEntriesBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "CodexEntries_Base.json");
            newsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "News_Base.json");
            journalEntriesBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "JournalEntries_Base.json");
            cityDetailsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "CityDetails_Base.json");
            countryDetailsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "CountryDetails_Base.json");
            reportsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Reports_Base.json");
            countryReportsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "CountryReports_Base.json");
            constructionsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Constructions_Base.json");
            policiesBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Policies_Base.json");
            situationsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Situations_Base.json");
            conversantsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Conversants_Base.json");
            billsBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Bills_Base.json");
            decisionBasePath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "Decisions_Base.json");

            streamingAssetsDialogueDatabaseZipPath = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, "Release", "SuzerainDatabase.json.gz");
        }

        if (!System.IO.Directory.Exists(saveDirectory))
        {
            // Every save, backup and database path below lives inside this folder.
            System.IO.Directory.CreateDirectory(saveDirectory);
        }

        // Store all completed JSON Save Content
        saveFilePath = System.IO.Path.Combine(saveDirectory, "SaveGame.suze");
        // Store JSON Save Content backup
        saveFileBackupPath = System.IO.Path.Combine(saveDirectory, "SaveGame_Backup.suze");
        // Store JSON Save Content copy for last completed playthrough
        lastPlaythroughSaveFilePath = System.IO.Path.Combine(saveDirectory, "SaveGame_LastPlaythrough.suze");

        // Store local copy of the zipped database
        persistentDialogueDatabaseZipPath = System.IO.Path.Combine(saveDirectory, "SuzerainDatabase.json.gz");
        // Store Unzipped DB.zip after decompression
        persistentDialogueDatabaseJSONPath = System.IO.Path.Combine(saveDirectory, "SuzerainDatabase.json");

        // This order is the segment order inside the save file, and segment lookup depends on it.
        // Reordering entries breaks reading files already on disk. Reports_Base.json must stay
        // before CountryReports_Base.json, because the marker search finds the first occurrence of
        // the name, which is inside the longer name.
        allBasePaths = new List<string>()
        {
            suzerainUserSettingsBasePath,
            conversationsBasePath,
            codexEntriesBasePath,
            newsBasePath,
            journalEntriesBasePath,
            cityDetailsBasePath,
            countryDetailsBasePath,
            reportsBasePath,
            countryReportsBasePath,
            constructionsBasePath,
            policiesBasePath,
            situationsBasePath,
            conversantsBasePath,
            billsBasePath,
            decisionBasePath,
        };

        // The content must be in memory before InitializeSuzerainVersions, which reads and saves
        // through it. The backup is taken after the file exists, so a first run backs up the
        // freshly built file.
        saveFileContent = InitializeBaseJSONSaveFiles();
        CreateBackupSaveFile();
        InitializeSuzerainVersions();
    }

    /// <summary>
    /// Initialize the suzerain user settings to check if database and save game file need to be force updated for each new update (where applicable). The list of versions is loaded from suzerainVersionsPath.
    /// </summary>
    void InitializeSuzerainVersions()
    {
        suzerainUserSettings = Load<SuzerainUserSettings>(basePath: suzerainUserSettingsBasePath, filter: null);
        suzerainVersions = LoadSuzerainVersions(suzerainVersionsPath);

        string currentUserVersion = suzerainUserSettings[0].currentSuzerainVersion;
        // The last entry counts as the current build, so the versions file must list versions
        // oldest to newest. An empty or missing file makes Last() throw.
        string currentGameBuildVersion = LoadSuzerainVersions(suzerainVersionsPath).Last().version;

        // New game update version was detected
        if (currentUserVersion != currentGameBuildVersion)
        {
            // The two flags make each forced action run at most once per game version. A version
            // change rearms them.
            suzerainUserSettings[0].isDatabaseForceUpdatedForCurrentVersion = false;
            suzerainUserSettings[0].isSaveGameForceDeletedForCurrentVersion = false;
        }

        // New player, no version saved in JSON
        if (string.IsNullOrEmpty(currentUserVersion))
        {
            // With the user treated as already current, the loop below finds no next version, so
            // new players get no forced database update or save deletion.
            currentUserVersion = currentGameBuildVersion;
        }

        // Grab current version
        int currentVersionIndex = suzerainVersions.FindIndex(sv => sv.version == currentUserVersion);

        // Continue only if older versions need an update check
        if (suzerainVersions.Count >= (currentVersionIndex + 1))
        {
            // For example, with versions [1.0, 1.1, 1.2] and a user on 1.0, only 1.1's flags are
            // examined. A user version absent from the list gives index -1, so entry 0 is
            // examined.
            for (int currentVersionIndexCounter = currentVersionIndex; currentVersionIndexCounter < suzerainVersions.Count; currentVersionIndexCounter++)
            {
                // Make sure there is a next version
                if ((currentVersionIndexCounter + 1) < suzerainVersions.Count)
                {
                    // Deleting the local zip makes the database be copied again from
                    // StreamingAssets. Without that, an existing local copy is never replaced.
                    if (suzerainVersions[currentVersionIndexCounter + 1].forceDatabaseUpdate && !suzerainUserSettings[0].isDatabaseForceUpdatedForCurrentVersion)
                    {
                        // Rebuild the database JSON from ScriptableObject
                        ResetLoadedDialogueDatabase();
                        suzerainUserSettings[0].isDatabaseForceUpdatedForCurrentVersion = true;
                    }

                    if (suzerainVersions[currentVersionIndexCounter + 1].forceDeleteSaveGame && !suzerainUserSettings[0].isSaveGameForceDeletedForCurrentVersion)
                    {
                        // Reset all save JSON files
                        ResetGameData(shouldReloadScene: false);
                        // ResetGameData re-enters InitializePersistenceManager and this method,
                        // which replaces suzerainUserSettings. This flag is therefore set on the
                        // reloaded list.
                        suzerainUserSettings[0].isSaveGameForceDeletedForCurrentVersion = true;
                    }

                    // Only the next version is checked
                    break;
                }
            }
        }

        // This always stores the current build version, so the comparison above sees a change only
        // on the first run after an update.
        suzerainUserSettings[0].currentSuzerainVersion = currentGameBuildVersion;
        Save(basePath: suzerainUserSettingsBasePath, objectToSave: suzerainUserSettings);
    }

    /// <summary>
    /// Initialize a new JSON save file (Only on file creation) based on base .json files and return all content (First time save)
    /// </summary>
    /// <returns>All JSON save content</returns>
    string InitializeBaseJSONSaveFiles()
    {
        string saveFileContentAll;
        // The file is built only when it does not exist. Afterwards its content changes only
        // through Save or a backup restore.
        if (!File.Exists(saveFilePath))
        {
            foreach (string basePath in allBasePaths)
            {
                // Missing base files are skipped, so their marker never appears in the save file.
                if (File.Exists(basePath))
                {
                    StreamReader readerBase = new StreamReader(basePath);
                    string jsonBase = readerBase.ReadToEnd();
                    readerBase.Close();

                    StreamWriter saveWriter = File.AppendText(saveFilePath);
                    saveWriter.WriteLine(jsonBase);
                    // The file name written after the JSON is the marker that
                    // GetSeparatedSaveFileContent and Save search for.
                    saveWriter.WriteLine(Path.GetFileName(basePath));
                    saveWriter.Close();
                }
            }
        }
        // The file is read back whether it was just built or already existed.
        StreamReader readerSave = new StreamReader(saveFilePath);
        saveFileContentAll = readerSave.ReadToEnd();
        readerSave.Close();

        return saveFileContentAll;
    }

    /// <summary>
    /// Load all game versions from suzerainVersionsPath; returns an empty list if the file is missing.
    /// </summary>
    List<SuzerainVersion> LoadSuzerainVersions(string suzerainVersionsPath)
    {
        if (!File.Exists(suzerainVersionsPath))
        {
            return new List<SuzerainVersion>();
        }

        StreamReader suzerainVersionsSR = new StreamReader(suzerainVersionsPath);
        string suzerainVersionsJson = suzerainVersionsSR.ReadToEnd();
        suzerainVersionsSR.Close();

        return JsonHelper.FromJson<SuzerainVersion>(suzerainVersionsJson).ToList();
    }

    /// <summary>
    /// Load Configurations and return configuration list; prevents returning null collection.
    /// </summary>
    List<SuzerainBuildConfiguration> LoadSuzerainBuildConfiguration(string suzerainBuildConfigurationPath)
    {
        if (!File.Exists(suzerainBuildConfigurationPath))
        {
            return new List<SuzerainBuildConfiguration>();
        }
        StreamReader loadedBuildConfigurationSR = new StreamReader(suzerainBuildConfigurationPath);
        string loadedBuildConfigurationJson = loadedBuildConfigurationSR.ReadToEnd();
        loadedBuildConfigurationSR.Close();

        return JsonHelper.FromJson<SuzerainBuildConfiguration>(loadedBuildConfigurationJson).ToList();
    }

    /// <summary>
    /// Load separated JSON content into a list of objects based on incoming data type and file path.
    /// </summary>
    public List<T> Load<T>(string basePath, System.Func<T, bool> filter = null)
    {
        try
        {
            // A null filter keeps every item.
            return JsonHelper.FromJson<T>(GetSeparatedSaveFileContent(basePath)).ToList()
            .Where(filter ?? (s => true))
            .ToList();
        }
        catch (Exception saveEx)
        {
            // On the first failure, the backup overwrites the save file and the read is retried
            // once. Any changes since the last backup update are lost.
            LoadBackupSaveFile();
            try
            {
                return JsonHelper.FromJson<T>(GetSeparatedSaveFileContent(basePath)).ToList()
                .Where(filter ?? (s => true))
                .ToList();
            }
            catch (Exception)
            {
                // The first exception is the one logged. Callers receive null, not an empty list.
                Log.Error(saveEx.StackTrace);
                return null;
            }
        }
    }

    /// <summary>
    /// Get content from all saveFile structured agains allBasePaths; Allow saving/loading only to/from specific saveFile segment (JSON) as needed.
    /// </summary>
    string GetSeparatedSaveFileContent(string basePath)
    {
        // A segment runs from the end of the previous marker to the start of its own marker. For
        // "[1]\nA.json\n[2]\nB.json\n", B's segment is "\n[2]\n" and the first segment is "[1]\n".
        // Only markers are used, not line breaks.
        if (allBasePaths.FindIndex(s => s == basePath) > 0)
        {
            string previousBasePath = allBasePaths[allBasePaths.FindIndex(s => s == basePath) - 1];

            int previousBasePathNameEnd = saveFileContent.IndexOf(Path.GetFileName(previousBasePath)) + Path.GetFileName(previousBasePath).Length;
            int currentBasePathNameStart = saveFileContent.IndexOf(Path.GetFileName(basePath));

            return saveFileContent.Substring(previousBasePathNameEnd, (currentBasePathNameStart - previousBasePathNameEnd));
        }

        int firstBasePathNameStart = saveFileContent.IndexOf(Path.GetFileName(basePath));
        return saveFileContent.Substring(0, firstBasePathNameStart);
    }

    /// <summary>
    /// Save Data from lists into their respective .suze files 
    /// </summary>
    public void Save<T>(string basePath, List<T> objectToSave)
    {
        // Only the basePath segment is replaced, using the same boundaries as
        // GetSeparatedSaveFileContent. basePath must be one of the strings in allBasePaths.
        string jsonContent = JsonHelper.ToJson<T>(objectToSave.ToArray(), prettyPrint: true);
        if (allBasePaths.FindIndex(s => s == basePath) > 0)
        {
            string previousBasePath = allBasePaths[allBasePaths.FindIndex(s => s == basePath) - 1];

            int previousBasePathNameEnd = saveFileContent.IndexOf(Path.GetFileName(previousBasePath)) + Path.GetFileName(previousBasePath).Length;
            int currentBasePathNameStart = saveFileContent.IndexOf(Path.GetFileName(basePath));

            // The new JSON goes directly after the previous marker. The next marker still follows
            // it, so later lookups still find both boundaries.
            saveFileContent = saveFileContent.Remove(previousBasePathNameEnd, (currentBasePathNameStart - previousBasePathNameEnd)).Insert(previousBasePathNameEnd, jsonContent);
        }
        else
        {
            int firstBasePathNameStart = saveFileContent.IndexOf(Path.GetFileName(basePath));
            saveFileContent = saveFileContent.Remove(0, firstBasePathNameStart).Insert(0, jsonContent);
        }
        // This truncates the file so that the append below rewrites the whole content instead of
        // adding to it.
        File.Create(saveFilePath).Close();

        StreamWriter writer = File.AppendText(saveFilePath);
        writer.WriteLine(saveFileContent);
        writer.Close();
    }

    /// <summary>
    /// Create a backup of the save file if no backup exists yet.
    /// </summary>
    public void CreateBackupSaveFile()
    {
        // The backup is only created when none exists. It keeps its state until
        // UpdateBackupSaveFile replaces it.
        if (File.Exists(saveFilePath) && !File.Exists(saveFileBackupPath))
        {
            File.Copy(saveFilePath, saveFileBackupPath);
        }
    }

    /// <summary>
    /// Recreate backup save file to reflect most recent data.
    /// </summary>
    public void UpdateBackupSaveFile()
    {
        // The old backup is deleted first because File.Copy without overwrite throws when the
        // target exists.
        if (File.Exists(saveFileBackupPath))
        {
            File.Delete(saveFileBackupPath);
        }

        CreateBackupSaveFile();
    }

    /// <summary>
    /// Load backup save file to revert back to most recent save state.
    /// </summary>
    public void LoadBackupSaveFile()
    {
        // Nothing happens unless both files exist.
        if (File.Exists(saveFilePath) && File.Exists(saveFileBackupPath))
        {
            File.Delete(saveFilePath);
            File.Copy(saveFileBackupPath, saveFilePath);

            // The save file now exists, so this only re-reads the restored content into memory.
            saveFileContent = InitializeBaseJSONSaveFiles();
        }
    }


    /// <summary>
    /// Load last save file from the backup save file. 
    /// </summary>
    public void LoadLastCheckpoint()
    {
        // The data is reset and the backup restored before the database and paths are rebuilt. The
        // scene reload comes last, so scene objects load the restored state.
        PersistentDataManager.Reset();
        // Load Backup save content into current save file
        LoadBackupSaveFile();
        // Overwrite database to most recent state
        ResetLoadedDialogueDatabase();
        // Update JSON content
        InitializePersistenceManager();

        // Reset scene with loaded SaveGame_Backup database state
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }


    /// <summary>
    /// Initialize the dialogue database
    /// </summary>
    void InitializeDialogueDatabase()
    {
        // The unzipped JSON is removed after parsing. Only the local .gz copy stays on disk.
        CopyDatabaseZipToLocalAndUnzip();
        dialogueDatabase = ConvertDialogueDatabaseFromJSONFileAtPath(persistentDialogueDatabaseJSONPath);
        CleanUnzippedJSONFile();
    }

    /// <summary>
    /// Copy original database zippaed JSON from Assets folder to local save folder, then decompress and grab base .JSON file.
    /// </summary>
    void CopyDatabaseZipToLocalAndUnzip()
    {
        try
        {
            // Create a local zipped copy of the original database
            if (File.Exists(streamingAssetsDialogueDatabaseZipPath)
            && !File.Exists(persistentDialogueDatabaseZipPath))
            {
                // An existing local zip is never overwritten, so a newer StreamingAssets database
                // arrives only after ResetLoadedDialogueDatabase deletes the local copy.
                File.Copy(streamingAssetsDialogueDatabaseZipPath, persistentDialogueDatabaseZipPath);
                FileInfo persistentDatabaseZip = new FileInfo(persistentDialogueDatabaseZipPath);

                ZipHelper.Decompress(persistentDatabaseZip);
            }

            // This is the usual path after the first run, because CleanUnzippedJSONFile deletes
            // the JSON each time and the local zip remains.
            if (File.Exists(persistentDialogueDatabaseZipPath)
            && !File.Exists(persistentDialogueDatabaseJSONPath))
            {
                FileInfo persistentDatabaseZip = new FileInfo(persistentDialogueDatabaseZipPath);
                ZipHelper.Decompress(persistentDatabaseZip);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
    /// <summary>
    /// Delete the decompressed JSON file once the database has been loaded from it.
    /// </summary>
    void CleanUnzippedJSONFile()
    {
        try
        {
            if (File.Exists(persistentDialogueDatabaseJSONPath))
            {
                File.Delete(persistentDialogueDatabaseJSONPath);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Convert database from unzipped JSON file path and set the appropriate value as the current dialogue databse.
    /// </summary>
    DialogueDatabase ConvertDialogueDatabaseFromJSONFileAtPath(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                StreamReader loadedDatabaseSR = new StreamReader(path);
                string loadedDatabaseJson = loadedDatabaseSR.ReadToEnd();
                loadedDatabaseSR.Close();

                DialogueDatabase databaseSheet = new DialogueDatabase();
                // This fills the new instance in place. A missing file or a parse error yields
                // null, and Awake then leaves dialogueDatabase unset.
                JsonUtility.FromJsonOverwrite(loadedDatabaseJson, databaseSheet);

                return databaseSheet;
            }
            return null;
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Add the loaded dialogueDatabase to the master DialogueManager database and set the Player actors with isPlayer = true.
    /// </summary>
    public void LoadDialogueDatabase()
    {
        try
        {
            if (dialogueDatabase != null)
            {
                DialogueManager.ResetDatabase(DatabaseResetOptions.KeepAllLoaded);

                DialogueManager.AddDatabase(dialogueDatabase);
                // Both actors must exist in the master database. If "Player" is missing, Find
                // returns null, the assignment throws, and the "Player_Italic" line is skipped.
                DialogueManager.masterDatabase.actors.Find(actor => actor.Name == "Player").IsPlayer = true;
                DialogueManager.masterDatabase.actors.Find(actor => actor.Name == "Player_Italic").IsPlayer = true;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Reset the conversation zip by re-extracting from original zip into saveable persistent directory.
    /// </summary>
    void ResetLoadedDialogueDatabase()
    {
        // Without the local zip, InitializeDialogueDatabase copies a fresh one from
        // StreamingAssets.
        if (File.Exists(persistentDialogueDatabaseZipPath))
        {
            //Reset Zip Database File
            File.Delete(persistentDialogueDatabaseZipPath);
        }
        InitializeDialogueDatabase();
    }

    /// <summary>
    /// Reset the json save states and re-read the user settings from the JSON save data.
    /// </summary>
    void ResetJSONFiles()
    {
        // The save file must already be deleted for this to rebuild it from the base files. The
        // backup made next is then a copy of the fresh state.
        saveFileContent = InitializeBaseJSONSaveFiles();
        CreateBackupSaveFile();

        suzerainUserSettings = new List<SuzerainUserSettings>();
        suzerainUserSettings = Load<SuzerainUserSettings>(basePath: suzerainUserSettingsBasePath, filter: null);
    }

    /// <summary>
    /// Make a copy of completed save as part of lastPlaythroughJSON files
    /// </summary>
    public void SaveLastPlaythrough()
    {
        // The old copy is deleted first because File.Copy without overwrite throws when the target
        // exists.
        if (File.Exists(lastPlaythroughSaveFilePath))
        {
            File.Delete(lastPlaythroughSaveFilePath);
        }

        if (File.Exists(saveFilePath))
        {
            File.Copy(saveFilePath, lastPlaythroughSaveFilePath);
        }
    }
    /// <summary>
    /// Reset game data to a completely new state
    /// </summary>
    public void ResetGameData(bool shouldReloadScene)
    {
        try
        {
            // Clean save files
            PersistentDataManager.Reset();

            // Remove JSON Save file
            if (File.Exists(saveFilePath))
            {
                // Both the save file and its backup must be gone before ResetJSONFiles, or the old
                // content would be re-read and kept as the backup.
                File.Delete(saveFilePath);
            }

            // Remove JSON Save File Backup
            if (File.Exists(saveFileBackupPath))
            {
                File.Delete(saveFileBackupPath);
            }

            // Reset zip
            ResetLoadedDialogueDatabase();
            // Rebuild JSON
            ResetJSONFiles();
            // Rebuild saveFilePath and empty content
            InitializePersistenceManager();

            // Version checks pass false here, because they run during Awake before any scene
            // reload is wanted.
            if (shouldReloadScene)
            {
                // Reload the scene with the reset data
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
}
