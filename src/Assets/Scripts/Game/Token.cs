/*
 * Loads this token's conversations, city details, bills and decisions from the variable manager,
 * keyed by the game object's name, and copies that name's condition details from the scene's
 * SceneAttributes object into the three condition components. EnableIndicators shows at most one
 * indicator. The conversation indicator is checked first, for pending conversations, bills or
 * decisions. The plain indicator is checked last, for a report whose Lua condition holds.
 * ResetIndicators clears both indicators, then re-evaluates. Any failure during loading is logged,
 * and the remaining loads are skipped.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class Token : MonoBehaviour
{

    public GameObject centerPanel;
    SceneAttributes sceneAttributes;
    public GameObject offScreenIndicatorManager;
    public Greyman.OffScreenIndicator offScreenIndicator;
    public GameObject conversationOffScreenIndicatorManager;
    public Greyman.OffScreenIndicator conversationOffScreenIndicator;
    public VariableManager variableManager;
    bool isIndicatorAdded, isConversationIndicatorAdded;
    public AudioClip cityInformationPanelAudioClip;
    public System.Collections.Generic.List<Report> reports;
    public System.Collections.Generic.List<CityDetails> cityDetails;
    public System.Collections.Generic.List<Conversation> conversations;
    public System.Collections.Generic.List<Bill> bills;
    public System.Collections.Generic.List<Decision> decisions;
    public CityHubPanel cityHubPanel;

    void OnEnable()
    {
        try
        {
            conversations = variableManager.LoadTokenConversations(gameObject.name);
            cityDetails = variableManager.LoadCityDetails(gameObject.name);
            bills = variableManager.LoadTokenBills(gameObject.name);
            decisions = variableManager.LoadTokenDecisions(gameObject.name);
            sceneAttributes = GameObject.Find("SceneAttributes").GetComponent<SceneAttributes>();
            gameObject.GetComponent<ConversationCondition>().conversationConditionDetails = sceneAttributes.GetConversationConditions(gameObject.name);
            gameObject.GetComponent<BillCondition>().billConditionDetails = sceneAttributes.GetBillConditions(gameObject.name);
            gameObject.GetComponent<DecisionCondition>().decisionConditionDetails = sceneAttributes.GetDecisionConditions(gameObject.name);
        }
        catch (Exception e)
        {
            // Only the stack trace is logged, not the exception message.
            Log.Error(e.StackTrace);
        }
    }

    public void EnableIndicators()
    {
        // Skips the conversation named by LastConversationStarted, so the one just started does
        // not flag the token.
        if (conversations.Find(c => c.isEnabled && !c.isConversationDone && c.conversationName != DialogueManager.LastConversationStarted) != null)
        {
            conversationOffScreenIndicator.AddIndicator(transform, 0);
        }
        else if (bills.Find(b => b.isEnabled && !b.isBillDone) != null)
        {
            // Reached only when no conversation qualifies; bills and decisions share the
            // conversation indicator.
            conversationOffScreenIndicator.AddIndicator(transform, 0);
        }
        else if (decisions.Find(d => d.isEnabled && !d.isDecisionDone) != null)
        {
            conversationOffScreenIndicator.AddIndicator(transform, 0);
        }
        else if (reports.Find(r => !string.IsNullOrEmpty(r.conditionVariable) && DialogueLua.GetVariable(r.conditionVariable).AsBool == true && !r.isReportDone) != null)
        {
            // A report qualifies only if its condition variable is non-empty, evaluates true in
            // Lua, and the report is not done.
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
        // Clearing both first drops any indicator whose condition no longer holds before the
        // checks rerun.
        DisableIndicators();
        EnableIndicators();
    }
}
