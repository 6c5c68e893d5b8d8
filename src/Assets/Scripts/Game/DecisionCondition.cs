/*
 * Enables decisions on an attached Token once Dialogue System Lua variables hold their expected
 * values, with the same structure as the conversation conditions.
 * DecisionConditionDetails.ConditionsPass compares each listed variable, read as a string, with
 * its trimmed expected text and passes only when none differ. CheckForDecisionCondition runs after
 * Start has resolved the Token and TurnManager. It enables each matching decision that is not
 * done, adds optional ones to the turn's decision list, recalculates turn-end values and flags the
 * detail so it is not processed again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PixelCrushers.DialogueSystem;

[Serializable]
public class DecisionConditionVariable
{
    public string variableName;
    public string expectedValue;
}

[Serializable]
public class DecisionConditionDetails
{
    public string decisionName;
    public string tokenName;
    public List<DecisionConditionVariable> conditions;
    [HideInInspector]
    public List<bool> conditionPassList = new List<bool>();
    [HideInInspector]
    public bool isDecisionAddedToTurnManager = false;
    [HideInInspector]
    public bool ConditionsPass()
    {
        this.conditionPassList.Clear();
        foreach (DecisionConditionVariable decisionConditionVariable in this.conditions)
        {
            if (DialogueLua.GetVariable(decisionConditionVariable.variableName.Trim()).AsString == decisionConditionVariable.expectedValue.Trim())
            {
                this.conditionPassList.Add(true);
            }
            else
            {
                this.conditionPassList.Add(false);
            }
        }

        // An empty conditions list passes, because Any over no results is false.
        if (!this.conditionPassList.Any(p => p == false))
        {
            return true;
        }

        return false;
    }
}

public class DecisionCondition : MonoBehaviour
{
    public List<DecisionConditionDetails> decisionConditionDetails;
    private TurnManager turnManager;
    private Token token;

    void Start()
    {
        this.turnManager = GameObject.Find("TurnManager").GetComponent<TurnManager>();
        this.token = GetComponent<Token>();
    }

    public void CheckForDecisionCondition()
    {
        try
        {
            if (this.token != null)
            {
                foreach (DecisionConditionDetails decisionConditionDetails in this.decisionConditionDetails)
                {
                    if (decisionConditionDetails.ConditionsPass() && !decisionConditionDetails.isDecisionAddedToTurnManager)
                    {
                        Decision decision = this.token.decisions.Find(d => d.decisionName == decisionConditionDetails.decisionName);

                        // The detail is flagged only when its decision exists and is not done, so
                        // a failed lookup is retried on later calls.
                        if (decision != null && !decision.isDecisionDone)
                        {
                            decision.isEnabled = true;

                            // Non-optional decisions are enabled but not added to
                            // currentTurnDecisions.
                            if (this.turnManager != null && decision.isDecisionOptional)
                            {
                                this.turnManager.currentTurnDecisions.Add(decision);
                            }

                            if (this.turnManager != null)
                            {
                                this.turnManager.CalculateTurnEndValues();
                            }

                            decisionConditionDetails.isDecisionAddedToTurnManager = true;
                            this.token.ResetIndicators();
                        }
                    }

                    // Clearing here keeps the pass results of one check out of the next.
                    decisionConditionDetails.conditionPassList.Clear();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
