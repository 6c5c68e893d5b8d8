using System;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class TopLeftPanel : MonoBehaviour
{
    /// <summary>
    /// The current government budget (Lua SuzVar.GovernmentBudget), and its text on the panel.
    /// </summary>
    public int budget;
    public TextMeshProUGUI budgetText;

    /// <summary>
    /// Method that loads the stat values from the Lua variables and shows them.
    /// </summary>
    public void LoadStatValues()
    {
        try
        {
            budget = DialogueLua.GetVariable("SuzVar.GovernmentBudget").AsInt;
            budgetText.text = budget.ToString();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that refreshes the stats after the Lua variables were updated.
    /// </summary>
    public void CheckForStats()
    {
        try
        {
            LoadStatValues();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
