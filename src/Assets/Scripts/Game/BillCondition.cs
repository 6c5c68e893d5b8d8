/*
 * Enables a token's bills once Dialogue System Lua variables reach set values. Each
 * BillConditionDetails compares its variables with their expected strings. When
 * CheckForBillCondition is called, BillCondition walks its details and, for each one that passes,
 * enables the named bill on the Token, adds it to the TurnManager's current bills if it is
 * optional, recomputes the turn-end values and resets the token's indicators. Once
 * isBillAddedToTurnManager is set, that detail never fires again. Start must run first, since it
 * finds the TurnManager and the Token.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PixelCrushers.DialogueSystem;

[Serializable]
public class BillConditionVariable
{
    public string variableName;
    public string expectedValue;
}

[Serializable]
public class BillConditionDetails
{
    public string billName;
    public string tokenName;
    public List<BillConditionVariable> conditions;
    [HideInInspector]
    public List<bool> conditionPassList = new List<bool>();
    [HideInInspector]
    public bool isBillAddedToTurnManager = false;
    /// <summary>
    /// Reads each variable's Lua value as a string and compares it exactly and case-sensitively
    /// with the expected value, both trimmed. It stores one result per condition and returns true
    /// only when none failed, so an empty condition list passes.
    /// </summary>
    [HideInInspector]
    public bool ConditionsPass()
    {
        this.conditionPassList.Clear();
        foreach (BillConditionVariable billConditionVariable in this.conditions)
        {
            if (DialogueLua.GetVariable(billConditionVariable.variableName.Trim()).AsString == billConditionVariable.expectedValue.Trim())
            {
                this.conditionPassList.Add(true);
            }
            else
            {
                this.conditionPassList.Add(false);
            }
        }

        if (!this.conditionPassList.Any(p => p == false))
        {
            return true;
        }

        return false;
    }
}

public class BillCondition : MonoBehaviour
{
    public List<BillConditionDetails> billConditionDetails;
    private TurnManager turnManager;
    private Token token;

    void Start()
    {
        this.turnManager = GameObject.Find("TurnManager").GetComponent<TurnManager>();
        this.token = GetComponent<Token>();
    }

    public void CheckForBillCondition()
    {
        try
        {
            if (this.token != null)
            {
                foreach (BillConditionDetails billConditionDetails in this.billConditionDetails)
                {
                    if (billConditionDetails.ConditionsPass() && !billConditionDetails.isBillAddedToTurnManager)
                    {
                        // The first bill with an exactly equal name is used. If no bill matches,
                        // or the bill is already done, the flag stays unset, so a later check can
                        // still fire this detail.
                        Bill bill = this.token.bills.Find(b => b.billName == billConditionDetails.billName);

                        if (bill != null && !bill.isBillDone)
                        {
                            bill.isEnabled = true;

                            // Every passing bill is enabled and triggers a recount, but only
                            // optional bills join currentTurnBills.
                            if (this.turnManager != null && bill.isBillOptional)
                            {
                                this.turnManager.currentTurnBills.Add(bill);
                            }

                            if (this.turnManager != null)
                            {
                                this.turnManager.CalculateTurnEndValues();
                            }

                            billConditionDetails.isBillAddedToTurnManager = true;
                            this.token.ResetIndicators();
                        }
                    }

                    billConditionDetails.conditionPassList.Clear();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
