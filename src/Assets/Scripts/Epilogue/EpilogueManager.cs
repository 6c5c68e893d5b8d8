/*
 * Starts and runs the epilogue scene. On start it loads the dialogue database, marks the save as
 * turn 12 and restores any saved Lua variables. It then launches each mapped conversation whose
 * Lua variable is true, resuming at the stored entry when one was saved. It also cross-fades the
 * epilogue, summary and credits music sources, and clears the game data when the credits begin.
 * Escape either toggles the menu or, when disableMainMenu is set, exits straight to the main menu.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Links a Lua variable to the conversation started, and the clip played, when that variable is
/// true at epilogue start.
/// </summary>
[Serializable]
public class EpilogueConversationVariableMapping
{
    public string variableName;
    public string conversationName;
    public AudioClip audioClip;
}

public class EpilogueManager : MonoBehaviour
{
    public List<EpilogueConversationVariableMapping> epilogueConversationVariableMappings;
    public AudioManager audioManager;
    public AudioSource audioSource;
    public AudioSource summaryAudioSource;
    public AudioSource creditsAudioSource;
    public GameObject inGameMenuContainer;
    public IngameMenu inGameMenu;
    public float musicFadeTime;
    public TextMeshProUGUI goBackToMainMenuText;
    public AchievementsManager achievementsManager;
    public GameObject dialogueUI;
    /// <summary>
    /// When true, the in-game menu is kept closed, the return prompt pulses, and Escape goes
    /// straight to the main menu.
    /// </summary>
    public bool disableMainMenu;

    private void Start()
    {
        try
        {
            GameManager.instance.isCursorOn = true;

            PersistenceManager.instance.LoadDialogueDatabase();

            // Written and saved before any conversation starts, so the stored settings record turn
            // 12 even if a later step throws.
            PersistenceManager.instance.suzerainUserSettings[0].turnNo = 12;
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);

            if (!string.IsNullOrEmpty(PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables))
            {
                // RevertToDefault resets database values before applying the snapshot, so
                // variables missing from it fall back to their defaults.
                PersistentDataManager.ApplySaveData(PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables, DatabaseResetOptions.RevertToDefault);
            }

            // -1 means no saved entry. Any other value is the entry id that EpilogueDialogueUI
            // wrote on a narrator line, passed as the starting entry so the conversation resumes
            // there.
            if (PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId != -1)
            {
                // Every mapping is checked. If more than one variable is true, each starts its
                // conversation and the last one's clip is left playing.
                foreach (var conv in epilogueConversationVariableMappings)
                {
                    if (DialogueLua.GetVariable(conv.variableName).AsBool)
                    {
                        DialogueManager.StartConversation(conv.conversationName, null, null, PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId);
                        audioSource.clip = conv.audioClip;
                        audioSource.Play();
                    }
                }
            }
            else
            {
                foreach (var conv in epilogueConversationVariableMappings)
                {
                    if (DialogueLua.GetVariable(conv.variableName).AsBool)
                    {
                        DialogueManager.StartConversation(conv.conversationName);
                        audioSource.clip = conv.audioClip;
                        audioSource.Play();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void SaveGameVariables()
    {
        // Snapshots the current Lua state into the settings and writes them, the same pair of
        // steps the narrator-line save uses.
        PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
        PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
    }

    public void StartCredits()
    {
        dialogueUI.GetComponent<Animator>().SetTrigger("StartCredits");

        // Save epilogue as last playthrough
        PersistenceManager.instance.SaveLastPlaythrough();

        // Reset game since this is the final sequence
        PersistenceManager.instance.ResetGameData(false);

        StartCoroutine(FadeToCreditsMusic());
    }

    private IEnumerator FadeToCreditsMusic()
    {
        // Linear cross-fade: with musicFadeTime 2, after 0.5 s the summary source is at 0.75 and
        // credits at 0.25. If musicFadeTime is 0 or less, the loop never runs and both volumes
        // stay as they were.
        creditsAudioSource.Play();
        var time = musicFadeTime;

        while (time > 0f)
        {
            yield return null;
            time -= Time.deltaTime;
            summaryAudioSource.volume = time / musicFadeTime;
            creditsAudioSource.volume = 1 - summaryAudioSource.volume;
        }
    }

    /// <summary>
    /// Returns an iterator, so it only runs when passed to StartCoroutine.
    /// </summary>
    public IEnumerator FadeToSummaryMusic()
    {
        summaryAudioSource.Play();
        var time = musicFadeTime;

        while (time > 0f)
        {
            yield return null;
            time -= Time.deltaTime;
            audioSource.volume = time / musicFadeTime;
            summaryAudioSource.volume = 1 - audioSource.volume;
        }
    }


    void Update()
    {
        if (disableMainMenu)
        {
            if (inGameMenu.isInGameMenuOn)
            {
                inGameMenu.CloseInGameMenu();
            }

            // PingPong(Time.time, 1) sweeps the alpha from 0 to 1 and back, one second each way.
            goBackToMainMenuText.color = new Color(goBackToMainMenuText.color.r, goBackToMainMenuText.color.g, goBackToMainMenuText.color.b, Mathf.PingPong(Time.time, 1));

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameManager.instance.isCursorOn = true;
                inGameMenu.ExitToMainMenu();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameManager.instance.isCursorOn = true;

                // When exits are not forced, Escape toggles the menu, and the cursor is turned on
                // either way.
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
    }
}
