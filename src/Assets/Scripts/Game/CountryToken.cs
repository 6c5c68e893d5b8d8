/*
 * Links a country token to its conversations, reports and conditions, and shows an off-screen
 * marker when it has something pending. On enable it loads the conversations and details stored
 * under its GameObject's name. It then hands the token's conversation conditions, found in the
 * scene's SceneAttributes object, to the CountryConversationCondition on the same object.
 * EnableIndicators adds at most one marker, and a pending conversation wins over a pending report.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class CountryToken : MonoBehaviour
{
    SceneAttributes sceneAttributes;
    public Greyman.OffScreenIndicator offScreenIndicator;
    public Greyman.OffScreenIndicator conversationOffScreenIndicator;
    public VariableManager variableManager;
    public AudioClip countryInformationPanelAudioClip;
    public System.Collections.Generic.List<CountryReport> countryReports;
    public System.Collections.Generic.List<CountryDetails> countryDetails;
    public System.Collections.Generic.List<Conversation> conversations;

    void OnEnable()
    {
        try
        {
            conversations = variableManager.LoadTokenConversations(gameObject.name);
            countryDetails = variableManager.LoadCountryDetails(gameObject.name);
            sceneAttributes = GameObject.Find("SceneAttributes").GetComponent<SceneAttributes>();
            gameObject.GetComponent<CountryConversationCondition>().conversationConditionDetails = sceneAttributes.GetConversationConditions(gameObject.name);
        }
        catch (Exception e)
        {
            // A failure at any step logs only the stack trace and skips the steps after it, so a
            // missing SceneAttributes object leaves the conditions unset.
            Log.Error(e.StackTrace);
        }
    }

    public void EnableIndicators()
    {
        // The conversation started last is not counted, so the one just played does not keep its
        // own marker.
        if (conversations.Find(c => c.isEnabled && !c.isConversationDone && c.conversationName != DialogueManager.LastConversationStarted) != null)
        {
            conversationOffScreenIndicator.AddIndicator(transform, 0);
        }
        else if (countryReports.Find(r => !string.IsNullOrEmpty(r.conditionVariable) && DialogueLua.GetVariable(r.conditionVariable).AsBool == true && !r.isReportDone) != null)
        {
            offScreenIndicator.AddIndicator(transform, 0);
        }
    }

    public void DisableIndicators()
    {
        conversationOffScreenIndicator.RemoveIndicator(transform);
        offScreenIndicator.RemoveIndicator(transform);
    }

    public void ResetIndicators()
    {
        DisableIndicators();
        EnableIndicators();
    }
}
