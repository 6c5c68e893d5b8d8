/*
 * Handles a click on one city hub action button built by TriggerCityHubState. It opens whatever
 * the button was set up for (a dialogue conversation, a bill panel, a decision panel or a report
 * panel) and then closes the city hub panel.
 */
using System;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class CityHubTriggerButton : MonoBehaviour
{
    public TokenManager tokenManager;
    public Conversation conversation;
    public Report report;
    public Bill bill;
    public Decision decision;
    public CityHubPanel cityHubPanel;
    public TriggerCityHubState triggerCityHubState;
    public ReportPanel reportPanel;
    public GameObject city;

    /// <summary>
    /// Tests conversation, bill, decision, then report, and acts on the first that applies. A
    /// conversation starts only when none is running; otherwise the click falls through to the
    /// later checks. The first three also clear the trigger list, hide the trigger view, destroy
    /// the scene object named after the item, clear the city's isSelected animator flag and refresh
    /// the backup save. A report only opens its panel.
    /// </summary>
    public void OnClick()
    {
        try
        {
            if (!string.IsNullOrEmpty(conversation.conversationName) && !DialogueManager.IsConversationActive)
            {
                triggerCityHubState.RemoveAddedTriggers();
                triggerCityHubState.gameObject.SetActive(false);
                cityHubPanel.dialoguePanel.StartConversation(conversation.conversationName);
                DestroyImmediate(GameObject.Find(conversation.conversationName));
                city.GetComponent<Animator>().SetBool("isSelected", false);
                PersistenceManager.instance.UpdateBackupSaveFile();
            }
            else if (!string.IsNullOrEmpty(bill.billName))
            {
                triggerCityHubState.RemoveAddedTriggers();
                triggerCityHubState.gameObject.SetActive(false);
                cityHubPanel.billPanel.ShowBillPanel(bill);
                DestroyImmediate(GameObject.Find(bill.billName));
                city.GetComponent<Animator>().SetBool("isSelected", false);
                PersistenceManager.instance.UpdateBackupSaveFile();
            }
            else if (!string.IsNullOrEmpty(decision.decisionName))
            {
                triggerCityHubState.RemoveAddedTriggers();
                triggerCityHubState.gameObject.SetActive(false);
                cityHubPanel.decisionPanel.ShowDecisionPanel(decision);
                DestroyImmediate(GameObject.Find(decision.decisionName));
                city.GetComponent<Animator>().SetBool("isSelected", false);
                PersistenceManager.instance.UpdateBackupSaveFile();
            }
            else if (report != null)
            {
                reportPanel.OpenReportPanel(report);
            }
            cityHubPanel.CloseCityHubPanel();
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }
}
