/*
 * Acts as the Dialogue System's dialogue UI for the month scenes. It appends every spoken line to
 * a scrolling log, shows the responses as numbered buttons and, at the end, reports the
 * conversation and its last line to the turn manager. Open clears the previous log, ShowSubtitle
 * adds a text object and its raw line to two lists, and Close tears down the panels. Each raw line
 * is stored without markup, so when a codex entry is enabled
 * UpdateConversationLinksAfterEnableCodexEntry can rebuild every line's links from the plain text.
 * AddCodexLinks uses the same keyword regex and colour choice as BillPanel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogue UI of the month scenes: every line of the conversation is added to the conversation log,
/// with the enabled codex keywords as links, and the player's responses are shown below it.
/// </summary>
public class ConversationLogUI : MonoBehaviour, IDialogueUI
{
    /// <summary>
    /// BillPanel reads these colours too, so changing them recolours the links in both places.
    /// </summary>
    public Color linkNormalColor;
    public Color linkReadColor;
    public Conversation currentConversation;
    /// <summary>
    /// This list and conversationLines are filled together, one entry each per subtitle. Their
    /// indices must match for the relinking pass.
    /// </summary>
    public List<GameObject> instantiatedConversationTexts = new List<GameObject>();
    public List<GameObject> instantiatedResponses = new List<GameObject>();
    public GameObject templateConversationText;
    public GameObject templateResponse;
    public Transform conversationContent;
    public VariableManager variableManager;
    public TurnManager turnManager;
    public DialoguePanel dialoguePanel;
    public ConversantsPanel conversantsPanel;
    public ContinueDialoguePanel continueDialoguePanel;
    public OnTurnStart onTurnStart;

    private List<string> conversationLines = new List<string>();

    public void Open()
    {
        try
        {
            // Find gives null if no conversation's name matches the last started conversation.
            currentConversation = variableManager.allConversations.Find(c => c.conversationName == DialogueManager.LastConversationStarted);

            foreach (GameObject conversationText in instantiatedConversationTexts)
            {
                // The old log objects are destroyed at once, so the new conversation starts with
                // an empty log.
                DestroyImmediate(conversationText);
            }

            instantiatedConversationTexts.Clear();
            conversationLines.Clear();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Add the line to the log, bring up the speaker's portrait, give the line to the minimised conversation bar and show the continue button.
    /// </summary>
    public void ShowSubtitle(Subtitle subtitle)
    {
        try
        {
            GetComponent<DialogueTextEffect>().OnCharacter();
            string speakerName = subtitle.speakerInfo.nameInDatabase;
            // For example, speaker "Guard" saying "Halt" gives "GUARD - Halt".
            string line = speakerName.ToUpper() + " - " + subtitle.formattedText.text;

            GameObject conversationText = Instantiate(templateConversationText, conversationContent);
            conversationText.SetActive(true);
            // The empty array means only entries that are already enabled get links.
            conversationText.GetComponent<TextMeshProUGUI>().text = AddCodexLinks(line, new string[0]);
            instantiatedConversationTexts.Add(conversationText);
            // The unlinked line is kept so that links can be rebuilt later without nesting markup.
            conversationLines.Add(line);

            conversantsPanel.ActivateConversant(speakerName);
            // The minimised bar gets the text without the speaker prefix, in the log's font.
            continueDialoguePanel.UpdateContinueDialoguePanelText(subtitle.formattedText.text, conversationText.GetComponent<TextMeshProUGUI>().font);
            continueDialoguePanel.ActivateContinueDialoguePanelConversant(speakerName);
            GetComponent<DialogueTextEffect>().ShowContinueButton();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
    {
        try
        {
            // Buttons are labelled from 1, for example "1. ..." and "2. ...", and named Response1,
            // Response2 and so on.
            for (int i = 0; i < responses.Length; i++)
            {
                Response response = responses[i];
                GameObject responseButton = Instantiate(templateResponse, conversationContent);
                responseButton.SetActive(true);
                responseButton.name = "Response" + (i + 1);
                responseButton.GetComponentInChildren<TextMeshProUGUI>().text = (i + 1) + ". " + response.formattedText.text;
                // response is declared inside the loop, so each listener captures its own response
                // rather than the last one.
                responseButton.GetComponent<Button>().onClick.AddListener(() => DialogueManager.Instance.OnResponseSelected(response));
                instantiatedResponses.Add(responseButton);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void HideResponses()
    {
        foreach (GameObject responseButton in instantiatedResponses)
        {
            // Response buttons are not part of the conversation text lists, so clearing them
            // leaves the log intact.
            DestroyImmediate(responseButton);
        }

        instantiatedResponses.Clear();
    }

    /// <summary>
    /// The conversation is over: count it as done, close the dialogue panel without the continue bar and remove the portraits.
    /// </summary>
    public void Close()
    {
        try
        {
            HideResponses();
            // Passes the last spoken line, or "" if none was shown.
            turnManager.FinishConversation(DialogueManager.LastConversationStarted, conversationLines.LastOrDefault() ?? "");
            dialoguePanel.ClosePanel();
            continueDialoguePanel.HideContinueDialoguePanel();
            continueDialoguePanel.DeactivateContinueDialoguePanelConversant();
            conversantsPanel.RemoveAllConversants();
            onTurnStart.ClearPanelState(DialogueManager.LastConversationStarted);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void UpdateConversationLinksAfterEnableCodexEntry(string[] keywords)
    {
        try
        {
            // Relies on the two lists having the same length and order. Each text is rebuilt from
            // the stored raw line at the same index.
            for (int i = 0; i < instantiatedConversationTexts.Count; i++)
            {
                instantiatedConversationTexts[i].GetComponent<TextMeshProUGUI>().text = AddCodexLinks(conversationLines[i], keywords);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Turn the keywords of the enabled codex entries (and of the entry being enabled) into links, as the report panel does.
    /// </summary>
    private string AddCodexLinks(string text, string[] enabledKeywords)
    {
        foreach (var codexEntry in variableManager.allCodexEntriesSortedByKeyword)
        {
            foreach (var keyword in codexEntry.keywords.OrderByDescending(k => k.Length))
            {
                // Also links keywords passed in for an entry that is being enabled, before its
                // isEnabled flag counts.
                if (!string.IsNullOrEmpty(keyword) && (codexEntry.isEnabled || enabledKeywords.Contains(keyword)) &&
                    Regex.IsMatch(text, $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b"))
                {
                    Color linkColor = codexEntry.isUserNotified ? linkReadColor : linkNormalColor;
                    text = Regex.Replace(text, $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                        $"<link><color=#{ColorUtility.ToHtmlStringRGB(linkColor)}>{keyword}</color></link>");
                    // Only the longest matching keyword of each entry is linked.
                    break;
                }
            }
        }

        // Returns the text unchanged when no keyword matches.
        return text;
    }
}
