using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BudgetPanel : MonoBehaviour
{
    /// <summary>
    /// This bool returns true if the panel is on screen.
    /// </summary>
    public bool isBudgetPanelOn;

    /// <summary>
    /// The conversation that follows the budget, started when the budget is confirmed.
    /// </summary>
    public string conversationToStart;

    /// <summary>
    /// The current government budget, shown on the panel.
    /// </summary>
    public int currentBudget;
    public TextMeshProUGUI currentBudgetText;

    /// <summary>
    /// The budget options: each toggle sets its section option variable to whether it is on.
    /// </summary>
    public List<SectionOptionToggleGroup> budgetOptionToggleGroups = new List<SectionOptionToggleGroup>();

    public float animationDelayTime = 0.2f;
    public OnTurnStart onTurnStart;
    public DialoguePanel dialoguePanel;
    public ContinuePanel continuePanel;

    private Animator animator;

    void Start()
    {
        try
        {
            animator = GetComponent<Animator>();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that brings the budget panel on screen and saves that it is in progress.
    /// </summary>
    public void OpenBudgetPanel()
    {
        try
        {
            if (!isBudgetPanelOn)
            {
                // The in-progress state is saved on every opening, including reopening from the
                // continue panel.
                PersistenceManager.instance.suzerainUserSettings[0].budgetState = "PanelInProgress";
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);

                animator.SetTrigger("Show");
                // The budget is read from Lua each time the panel opens.
                currentBudget = DialogueLua.GetVariable("SuzVar.GovernmentBudget").AsInt;
                currentBudgetText.text = currentBudget.ToString();

                isBudgetPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that minimises the budget panel: it can be continued from the continue panel.
    /// </summary>
    public void HideBudgetPanel()
    {
        try
        {
            if (isBudgetPanelOn)
            {
                // Minimising applies no options; they are written only by CloseBudgetPanel.
                animator.SetTrigger("Hide");
                continuePanel.ShowContinuePanel(PanelType.BudgetPanel);

                isBudgetPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that confirms the budget (done button): sets the chosen options and starts the follow-up conversation.
    /// </summary>
    public void CloseBudgetPanel()
    {
        try
        {
            if (isBudgetPanelOn)
            {
                foreach (SectionOptionToggleGroup budgetOptionToggleGroup in budgetOptionToggleGroups)
                {
                    foreach (Toggle toggle in budgetOptionToggleGroup.toggles)
                    {
                        var variableName = toggle.GetComponent<SectionOptionToggle>().variableName;

                        if (!string.IsNullOrEmpty(variableName))
                        {
                            // Every toggle writes its variable, so an option left off is set to
                            // false rather than kept as before. A toggle with no variable name is
                            // skipped.
                            DialogueLua.SetVariable(variableName, toggle.isOn);
                        }
                    }
                }

                // The conversation starts animationDelayTime seconds later (0.2 by default), after
                // the hide animation has begun.
                StartCoroutine(WaitAndStartConversation());
                animator.SetTrigger("Hide");

                isBudgetPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    IEnumerator WaitAndStartConversation()
    {
        // The wait sits outside the try because C# allows no yield return inside a try block that
        // has a catch clause.
        yield return new WaitForSeconds(animationDelayTime);
        try
        {
            // This is saved after the options were written to Lua, so the saved game variables
            // include the chosen budget.
            PersistenceManager.instance.suzerainUserSettings[0].budgetState = "ConversationInProgress";
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);

            onTurnStart.ActivateUI();
            dialoguePanel.StartConversation(conversationToStart);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
