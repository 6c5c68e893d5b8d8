using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Condition data of the scene (the month): the conversation, bill and decision conditions of every city and country token
/// </summary>
public class SceneAttributes : MonoBehaviour
{
    public List<ConversationConditionDetails> conversationConditions; // for city and country tokens
    public List<BillConditionDetails> billConditions;
    public List<DecisionConditionDetails> decisionConditions;

    /// <summary>
    /// Returns the conversation conditions of the token with the given name
    /// </summary>
    public List<ConversationConditionDetails> GetConversationConditions(string tokenName)
    {
        try
        {
            return conversationConditions.FindAll(c => c.tokenName == tokenName);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Returns the bill conditions of the token with the given name
    /// </summary>
    public List<BillConditionDetails> GetBillConditions(string tokenName)
    {
        try
        {
            return billConditions.FindAll(b => b.tokenName == tokenName);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Returns the decision conditions of the token with the given name
    /// </summary>
    public List<DecisionConditionDetails> GetDecisionConditions(string tokenName)
    {
        try
        {
            return decisionConditions.FindAll(d => d.tokenName == tokenName);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
}
