/*
 * Presents the prologue dialogue. It restores the saved background at start, takes the date header
 * from conversation lines and saves progress at Narrator lines, fades between background sprites,
 * and locks the response panel after a click. When the conversation ends, it triggers the scene
 * transitions and hands off to PrologueManager.GoToLevelOne. The entry id, background name and
 * dialogue variables saved here are what PrologueManager reads back when it resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.UnityGUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrologueDialogueUI : MonoBehaviour
{
    public float changeDateDelay = 2;
    public PrologueManager prologueManager;
    public GameObject dialogueUI;
    public GameObject fade;
    public GameObject responsePanel;
    public GameObject backgroundImage;
    public List<Sprite> backgroundImages = new List<Sprite>();
    public TextMeshProUGUI dateHeader;
    Animator animator;
    bool isResponseEnabled = true;

    void Start()
    {
        // A saved background name is matched against the sprite names; if none matches, Find
        // returns null and the image is left with no sprite.
        if (!string.IsNullOrEmpty(PersistenceManager.instance.suzerainUserSettings[0].currentBackgroundImage))
        {
            var imageMapping = backgroundImages.Find(i =>
                i.name == PersistenceManager.instance.suzerainUserSettings[0].currentBackgroundImage);
            backgroundImage.GetComponent<Image>().sprite = imageMapping;
        }
        animator = GetComponent<Animator>();
    }

    void OnConversationLine(PixelCrushers.DialogueSystem.Subtitle subtitle)
    {
        try
        {
            // A line's menu text doubles as the date header, and lines with empty menu text keep
            // the previous date.
            if (!string.IsNullOrEmpty(subtitle.dialogueEntry.MenuText))
            {
                dateHeader.text = subtitle.dialogueEntry.MenuText;
            }

            // Only Narrator lines record the resume point, so a reload restarts the conversation
            // at the last Narrator line with the variables saved here.
            if (subtitle.speakerInfo.nameInDatabase == "Narrator")
            {
                PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId =
                    subtitle.dialogueEntry.id;
                PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                    PersistenceManager.instance.suzerainUserSettings);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ChangeBackgroundImage(string imageName)
    {
        try
        {
            backgroundImage.GetComponent<Animator>().SetTrigger("FadeOutThenIn");

            // The sprite swap happens a fixed one second after the fade trigger; changing the
            // length of the FadeOutThenIn animation does not change this wait.
            StartCoroutine(WaitForAnimationThenChangeBackground(imageName));
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    void OnConversationEnd()
    {
        try
        {
            dialogueUI.GetComponent<Animator>().SetTrigger("SceneTransition");
            GetComponent<Animator>().enabled = false;
            fade.GetComponent<Animator>().SetTrigger("FadeIn");

            prologueManager.GoToLevelOne();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OnResponseClick()
    {
        try
        {
            if (isResponseEnabled)
            {
                // The flag drops on the first click, so further clicks are ignored until
                // EnableResponse turns it and raycasts back on.
                isResponseEnabled = false;
                responsePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
                animator.SetTrigger("Hide");
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void EnableResponse()
    {
        isResponseEnabled = true;
        responsePanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void Continue()
    {
        // Sends the sequencer message Continue, which lets sequence commands that wait for that
        // message go on.
        DialogueManager.Instance.SendMessage("OnSequencerMessage", "Continue");
    }

    public void ChangeDateToNull()
    {
        dateHeader.text = "";
    }

    IEnumerator WaitForAnimationThenChangeBackground(string imageName)
    {
        yield return new WaitForSeconds(1);
        try
        {
            var imageMapping = backgroundImages.Find(i => i.name == imageName);
            if (backgroundImage != null)
            {
                backgroundImage.GetComponent<Image>().sprite = imageMapping;
                // The name is saved only after the sprite is set, so a restart restores the
                // background that was shown last.
                PersistenceManager.instance.suzerainUserSettings[0].currentBackgroundImage = imageName;
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                    PersistenceManager.instance.suzerainUserSettings);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
