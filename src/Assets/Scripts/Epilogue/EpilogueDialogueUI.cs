/*
 * Drives the epilogue's dialogue screen as a Dialogue System participant. It reacts to each spoken
 * line and to conversation end, and exposes public hooks for responses, dates and backgrounds.
 * During the epilogue conversation it updates the date header. On narrator lines it saves the
 * current entry and the Lua variables, so EpilogueManager can resume from that line. When that
 * conversation ends, it fades to the summary panel and half a second later starts
 * "Summary/Summary". That conversation's lines are advanced automatically and written into the
 * summary text slots in order.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EpilogueDialogueUI : MonoBehaviour
{
    public EpilogueManager epilogueManager;
    public GameObject fade;
    public SummaryPanel summaryPanel;
    public GameObject responsePanel;
    public GameObject backgroundImage;
    public TextMeshProUGUI dateHeader;
    public float changeDateDelay = 2f;

    public List<Sprite> backgroundImages = new List<Sprite>();

    private Animator animator;
    private bool isResponseEnabled = true;
    /// <summary>
    /// Seconds waited after the fade's "FadeIn" trigger before the background is hidden and the
    /// summary panel is shown.
    /// </summary>
    public float fadeTime;
    /// <summary>
    /// Used as a queue: each summary line fills the first entry and removes it, so the list shrinks
    /// while the summary plays.
    /// </summary>
    public List<TextMeshProUGUI> summaryTexts;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void OnConversationLine(Subtitle subtitle)
    {
        try
        {
            // Summary lines go into the text slots and are skipped at once instead of waiting for
            // input.
            if (DialogueManager.LastConversationStarted == "Summary/Summary")
            {
                if (!string.IsNullOrEmpty(subtitle.formattedText.text))
                {
                    AddSummaryText(subtitle.formattedText.text);
                }

                StartCoroutine(SkipLine());
            }
            else
            {
                // An entry's menu text doubles as the date header; entries without one keep the
                // previous date.
                if (!string.IsNullOrEmpty(subtitle.dialogueEntry.MenuText))
                {
                    dateHeader.text = subtitle.dialogueEntry.MenuText;
                }

                // Each narrator line saves the entry id with a Lua snapshot, so a reload can
                // resume from that line rather than from the start.
                if (subtitle.speakerInfo.nameInDatabase == "Narrator")
                {
                    PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId = subtitle.dialogueEntry.id;
                    PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
                    PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    private IEnumerator SkipLine()
    {
        // Defers the continue until the frame ends, after this line's own handling in the current
        // frame.
        yield return new WaitForEndOfFrame();

        DialogueManager.Instance.SendMessage("OnSequencerMessage", "Continue");
    }

    private void AddSummaryText(string text)
    {
        // Lines beyond the slot count are dropped; with three slots, a fourth non-empty summary
        // line is shown nowhere.
        if (summaryTexts.Count < 1) return;

        summaryTexts[0].text = text;
        summaryTexts[0].gameObject.SetActive(true);
        summaryTexts.RemoveAt(0);
    }

    public void ChangeBackgroundImage(string imageName)
    {
        try
        {
            backgroundImage.GetComponent<Animator>().SetTrigger("FadeOutThenIn");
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
            animator.enabled = false;
            fade.GetComponent<Animator>().SetTrigger("FadeIn");
            StartCoroutine(WaitForFadeThenShowSummary());

            // The summary conversation also ends here; this check stops it from restarting itself,
            // so only the fade and summary panel run then.
            if (DialogueManager.LastConversationStarted != "Summary/Summary")
            {
                DialogueManager.StopConversation();
                StartCoroutine(WaitAndStartSummaryConversation());
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    private IEnumerator WaitAndStartSummaryConversation()
    {
        // Runs alongside WaitForFadeThenShowSummary, which waits fadeTime, so the summary
        // conversation starts while the fade is still under way.
        yield return new WaitForSeconds(0.5f);

        DialogueManager.StartConversation("Summary/Summary");
    }

    private IEnumerator WaitForFadeThenShowSummary()
    {
        yield return new WaitForSeconds(fadeTime);

        backgroundImage.SetActive(false);
        fade.GetComponent<Animator>().ResetTrigger("FadeIn");
        fade.GetComponent<Animator>().SetTrigger("FadeOut");
        summaryPanel.ShowSummary();
    }

    public void OnResponseClick()
    {
        try
        {
            // The flag blocks repeat clicks. Responses stay locked, with raycasts off, until
            // EnableEpilogueResponse restores both.
            if (isResponseEnabled)
            {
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

    public void EnableEpilogueResponse()
    {
        isResponseEnabled = true;
        responsePanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void ContinueEpilogue()
    {
        DialogueManager.Instance.SendMessage("OnSequencerMessage", "Continue");
    }

    public void ChangeEpilogueDateToNull()
    {
        dateHeader.text = "";
    }

    private IEnumerator WaitForAnimationThenChangeBackground(string imageName)
    {
        yield return new WaitForSeconds(1f);

        try
        {
            // The sprite is looked up by asset name. The name is also stored in the settings, so
            // the chosen background is saved alongside the dialogue position.
            var image = backgroundImages.Find(i => i.name == imageName);

            if (backgroundImage != null)
            {
                backgroundImage.GetComponent<Image>().sprite = image;
                PersistenceManager.instance.suzerainUserSettings[0].currentBackgroundImage = imageName;
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
