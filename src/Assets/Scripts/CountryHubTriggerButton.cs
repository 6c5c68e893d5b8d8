/*
 * Handles a click on one hub trigger row: it either starts the row's conversation or opens its
 * report, and in every case then closes the country hub. The conversation path runs only when the
 * row has a conversation name and no conversation is active; otherwise a set countryReport opens
 * the report panel.
 */
using PixelCrushers.DialogueSystem;
using System;
using UnityEngine;

public class CountryHubTriggerButton : MonoBehaviour
{
    public TokenManager tokenManager;
    public Conversation conversation;
    public CountryReport countryReport;
    public CountryHubPanel countryHubPanel;
    public TriggerCountryHubState triggerCountryHubState;
    public CountryReportPanel countryReportPanel;
    public GameObject country;

    public void OnClick()
    {
        try
        {
            if (string.IsNullOrEmpty(conversation.conversationName) == false && DialogueManager.IsConversationActive == false)
            {
                // Rows are removed and the state hidden before the conversation starts; afterwards
                // the scene object named after the conversation is destroyed, the token's
                // selection animation is cleared and the backup save is updated.
                triggerCountryHubState.RemoveAddedTriggers();
                triggerCountryHubState.gameObject.SetActive(false);
                countryHubPanel.dialoguePanel.StartConversation(conversation.conversationName);
                DestroyImmediate(GameObject.Find(conversation.conversationName));
                country.GetComponent<Animator>().SetBool("isSelected", false);
                PersistenceManager.instance.UpdateBackupSaveFile();
            }
            else if (countryReport != null)
            {
                countryReportPanel.OpenCountryReportPanel(countryReport);
            }
            countryHubPanel.CloseCountryHubPanel();
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }
}
