/*
 * Sets up and ends the prologue scene. Start loads the dialogue database, resets the turn number
 * to 0, and then either resumes the conversation at the saved entry with the saved variables or
 * starts it from the beginning. Escape toggles the in-game menu. GoToLevelOne mutes audio and
 * unlocks an achievement. After nextSceneDelay seconds it saves the variables, refreshes the
 * backup save and loads the next scene by build index.
 */
using System;
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrologueManager : MonoBehaviour
{
    public float nextSceneDelay = 8f;
    public string conversationToStart;
    public AudioManager audioManager;
    public GameObject inGameMenuContainer;
    public IngameMenu inGameMenu;
    public AchievementsManager achievementsManager;

    void Start()
    {
        try
        {
            GameManager.instance.isCursorOn = true;
            PersistenceManager.instance.LoadDialogueDatabase();
            PersistenceManager.instance.suzerainUserSettings[0].turnNo = 0;
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                PersistenceManager.instance.suzerainUserSettings);
            // An entry id of -1 means no saved position. Resuming also needs saved variables;
            // without both, the conversation starts fresh.
            if (PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId != -1 &&
                !string.IsNullOrEmpty(PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables))
            {
                // RevertToDefault resets the database variables to their defaults before the saved
                // data is applied, so values left from an earlier session do not carry over.
                PersistentDataManager.ApplySaveData(PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables,
                    DatabaseResetOptions.RevertToDefault);
                DialogueManager.StartConversation(conversationToStart, null, null,
                    PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId);
            }
            else
            {
                DialogueManager.StartConversation(conversationToStart);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void SaveGameVariables()
    {
        PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
        PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
            PersistenceManager.instance.suzerainUserSettings);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!inGameMenu.isInGameMenuOn)
            {
                inGameMenu.OpenInGameMenu();
            }
            else
            {
                inGameMenu.CloseInGameMenu();
            }
        }
    }

    public void GoToLevelOne()
    {
        GameManager.instance.isCursorOn = false;
        audioManager.Mute();
        achievementsManager.UnlockPrologueFinishSteamAchievement();
        StartCoroutine(WaitAndGoToLevelOne());
    }

    IEnumerator WaitAndGoToLevelOne()
    {
        // Waits nextSceneDelay (8 s by default), giving the transition and fade started by the
        // dialogue UI time to play before the scene changes.
        yield return new WaitForSeconds(nextSceneDelay);
        try
        {
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                PersistenceManager.instance.suzerainUserSettings);
            PersistenceManager.instance.UpdateBackupSaveFile();
            // Tells the Dialogue System's persistent data handling that the level is about to
            // unload, so it must come just before LoadScene.
            PersistentDataManager.LevelWillBeUnloaded();
            SceneManager.LoadScene(GameManager.instance.currentSceneIndex + 1);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
