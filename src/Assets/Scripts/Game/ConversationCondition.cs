/*
 * Turns on a token's conversations once the Dialogue System Lua variables listed for them hold
 * their expected values. ConversationConditionDetails evaluates one conversation's variable list.
 * CheckForConversationCondition walks all the details, enables each matching conversation on the
 * Token attached to the same object, and adds it to the TurnManager's current turn list when it is
 * optional. It then asks the TurnManager to recalculate turn-end values. Start must run first,
 * since it resolves the Token and TurnManager, and a per-detail flag makes each conversation get
 * added only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PixelCrushers.DialogueSystem;

[Serializable]
public class ConversationConditionVariable
{
    public string variableName;
    public string expectedValue;
}

[Serializable]
public class ConversationConditionDetails
{
    public string conversationName;
    public string tokenName;
    public List<ConversationConditionVariable> conditions;
    [HideInInspector]
    public List<bool> conditionPassList = new List<bool>();
    [HideInInspector]
    public bool isConversationAddedToTurnManager = false;
    [HideInInspector]
    public bool ConditionsPass()
    {
        this.conditionPassList.Clear();
        foreach (ConversationConditionVariable conversationConditionVariable in this.conditions)
        {
            // Compares the Lua value read as a string with the trimmed expected text, using an
            // exact, case-sensitive string comparison.
            if (DialogueLua.GetVariable(conversationConditionVariable.variableName.Trim()).AsString == conversationConditionVariable.expectedValue.Trim())
            {
                this.conditionPassList.Add(true);
            }
            else
            {
                this.conditionPassList.Add(false);
            }
        }

        // True when no condition failed, which includes an empty conditions list.
        if(!this.conditionPassList.Any(p => p == false))
        {
            return true;
        }

        return false;
    }
}

public class ConversationCondition : MonoBehaviour
{
    public List<ConversationConditionDetails> conversationConditionDetails;
    private TurnManager turnManager;
    private Token token;

    void Start()
    {
        this.turnManager = GameObject.Find("TurnManager").GetComponent<TurnManager>();
        this.token = GetComponent<Token>();
    }

    public void CheckForConversationCondition()
    {
        try
        {
            if(this.token != null)
            {
                foreach (ConversationConditionDetails conversationConditionDetails in this.conversationConditionDetails)
                {
                    // ConditionsPass runs first, so the variables are read even for details that
                    // were already added.
                    if (conversationConditionDetails.ConditionsPass() && !conversationConditionDetails.isConversationAddedToTurnManager)
                    {
                        Conversation conversation = this.token.conversations.Find(c => c.conversationName == conversationConditionDetails.conversationName);

                        // The added flag is set only inside this block, so a conversation that is
                        // missing from the token, or already done, is looked up again on later
                        // calls.
                        if (conversation != null && !conversation.isConversationDone)
                        {
                            conversation.isEnabled = true;

                            // Required conversations are enabled but not added to the turn list.
                            if (this.turnManager != null && conversation.isConversationOptional)
                            {
                                this.turnManager.currentTurnConversations.Add(conversation);
                            }

                            if (this.turnManager != null)
                            {
                                this.turnManager.CalculateTurnEndValues();
                            }

                            conversationConditionDetails.isConversationAddedToTurnManager = true;
                            this.token.ResetIndicators();
                        }
                    }

                    // The pass list is cleared after each detail; it holds results only during a
                    // single check.
                    conversationConditionDetails.conditionPassList.Clear();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
