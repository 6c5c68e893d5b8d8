/*
 * Applies the same condition check as ConversationCondition to conversations on an attached
 * CountryToken. Each detail whose Lua conditions all match enables its conversation once and adds
 * it to the TurnManager's turn list if it is optional. The detail then marks itself as added and
 * the token's indicators are reset. Unlike the Token version, this does not ask the TurnManager to
 * recalculate turn-end values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountryConversationCondition : MonoBehaviour
{
    public List<ConversationConditionDetails> conversationConditionDetails;
    private TurnManager turnManager;
    private CountryToken countryToken;

    void Start()
    {
        this.turnManager = GameObject.Find("TurnManager").GetComponent<TurnManager>();
        this.countryToken = GetComponent<CountryToken>();
    }

    public void CheckForCountryConversationCondition()
    {
        try
        {
            if (this.countryToken != null)
            {
                foreach (ConversationConditionDetails conversationConditionDetails in this.conversationConditionDetails)
                {
                    if (conversationConditionDetails.ConditionsPass() && !conversationConditionDetails.isConversationAddedToTurnManager)
                    {
                        // Lookup is by conversationName. When nothing matches, or the conversation
                        // is already done, the detail stays unflagged and is tried again on the
                        // next call.
                        Conversation conversation = this.countryToken.conversations.Find(c => c.conversationName == conversationConditionDetails.conversationName);

                        if (conversation != null && !conversation.isConversationDone)
                        {
                            conversation.isEnabled = true;

                            if (this.turnManager != null && conversation.isConversationOptional)
                            {
                                this.turnManager.currentTurnConversations.Add(conversation);
                            }

                            conversationConditionDetails.isConversationAddedToTurnManager = true;
                            this.countryToken.ResetIndicators();
                        }
                    }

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
