/*
 * Plays a list of Dialogue System conversations back to back, appending every line to that
 * conversation's own text field. Start loads the dialogue database, fades out and starts the first
 * conversation. OnConversationLine appends each line and advances, and OnConversationEnd chains to
 * the next conversation.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class SummaryDialogueUI : MonoBehaviour
{
    public List<SummaryConversation> summaryConversations = new List<SummaryConversation>();
    public Animator fadeAnimator;
    public int currentConversationIndex = 0;

    void Start()
    {
        PersistenceManager.instance.LoadDialogueDatabase();
        fadeAnimator.SetTrigger("FadeOut");
        if(summaryConversations.Count > 0)
            DialogueManager.StartConversation(summaryConversations[currentConversationIndex].conversationName);
    }

    void OnConversationLine(Subtitle subtitle)
    {
        try
        {
            summaryConversations[currentConversationIndex].displayText.text +=
                subtitle.formattedText.text;
            // Sends the Continue sequencer message so each line advances without waiting for
            // player input.
            DialogueManager.Instance.SendMessage("OnSequencerMessage", "Continue");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);

        }
    }

    void OnConversationEnd(Transform actor) 
    {
        currentConversationIndex++;
        // Stops after the last entry; with three conversations, the end of index 2 raises the
        // index to 3 and nothing more starts.
        if (currentConversationIndex <= summaryConversations.Count - 1)
        {
            DialogueManager.StartConversation(summaryConversations[currentConversationIndex].conversationName);
        }
    }
}

[Serializable]
public class SummaryConversation
{
    public string conversationName;
    public TextMeshProUGUI displayText;
}
