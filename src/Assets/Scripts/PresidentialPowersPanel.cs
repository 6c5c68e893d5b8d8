/*
 * Runs the presidential powers choice: the player turns on up to three power toggles, and closing
 * the panel writes a true Lua variable for each chosen power before a conversation starts. Opening
 * marks each toggle as condition-disabled or not from its condition variable and saves a
 * PanelInProgress state. ResetButtonStates then rebuilds selectedToggles, the toggle labels and
 * the filled step markers, and runs again on every toggle change. Closing starts
 * WaitAndStartConversation, which waits animationDelayTime, saves a ConversationInProgress state
 * with the Dialogue System save data and starts conversationToStart, while hiding instead keeps
 * the choices and shows the continue panel.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresidentialPowersPanel : MonoBehaviour {

    public bool isPresidentialPowersPanelOn;
    /// <summary>
    /// Seconds between the Hide trigger and the saved state plus conversation start; with the
    /// default 0.2 the conversation starts about a fifth of a second after closing.
    /// </summary>
    public float animationDelayTime = 0.2f;
    public string conversationToStart;
    /// <summary>
    /// Rebuilt from scratch by ResetButtonStates in presidentialPowerToggles order;
    /// ClosePresidentialPowersPanel reads it to set the chosen variables.
    /// </summary>
    public List<Toggle> selectedToggles;
    /// <summary>
    /// Step markers: for N selected toggles the first N are shown, so the list needs at least as
    /// many entries as toggles that can be selected.
    /// </summary>
    public List<GameObject> filledStepObjects;
    public List<Toggle> presidentialPowerToggles;
    public OnTurnStart onTurnStart;
    public DialoguePanel dialoguePanel;
    public TooltipManager tooltipManager;
    public ContinuePanel continuePanel;

    Animator animator;

    void Start () {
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
	/// Saves the PanelInProgress state first, so it is written before the animation and toggle
	/// setup run.
	/// </summary>
	public void OpenPresidentialPowersPanel()
    {
        try
        {
            if (!isPresidentialPowersPanelOn)
            {
                PersistenceManager.instance.suzerainUserSettings[0].presidentialPowersState = "PanelInProgress";
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);

                animator.SetTrigger("Show");

                foreach (Toggle presidentialPowerToggle in presidentialPowerToggles)
                {
                    // An empty condition variable leaves the power available. A false one disables
                    // the power and its toggle, while a true one only clears the flag and leaves
                    // ResetButtonStates to make the toggle interactable again.
                    if (!string.IsNullOrEmpty(presidentialPowerToggle.GetComponent<PresidentialPower>().presidentialPowerConditionVariable))
                    {
                        if (!DialogueLua.GetVariable(presidentialPowerToggle.GetComponent<PresidentialPower>().presidentialPowerConditionVariable).asBool)
                        {
                            presidentialPowerToggle.GetComponent<PresidentialPower>().isDisabledDueToCondition = true;
                            presidentialPowerToggle.interactable = false;
                        }
                        else
                        {
                            presidentialPowerToggle.GetComponent<PresidentialPower>().isDisabledDueToCondition = false;
                        }
                    }
                    else
                    {
                        presidentialPowerToggle.GetComponent<PresidentialPower>().isDisabledDueToCondition = false;
                    }
                }

                ResetButtonStates();

                isPresidentialPowersPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Leaves the panel without setting any power variables or starting the conversation, hands
    /// over to the continue panel, and keeps the toggle choices as they are.
    /// </summary>
    public void HidePresidentialPowersPanel()
    {
        try
        {
            if (isPresidentialPowersPanelOn)
            {
                animator.SetTrigger("Hide");
                continuePanel.ShowContinuePanel(PanelType.PresidentialPowersPanel);
                tooltipManager.HideTooltipOnExit();

                isPresidentialPowersPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ClosePresidentialPowersPanel()
    {
        try
        {
            if (isPresidentialPowersPanelOn)
            {
                // Only toggles that are still on set their variable, and only when one is named.
                // The variables are set before the coroutine takes the Dialogue System save data,
                // so the save includes them.
                foreach (Toggle selectedToggle in selectedToggles)
                {
                    if (selectedToggle.isOn)
                    {
                        if (!string.IsNullOrEmpty(selectedToggle.GetComponent<PresidentialPower>().presidentialPowerVariable))
                        {
                            DialogueLua.SetVariable(selectedToggle.gameObject.GetComponent<PresidentialPower>().presidentialPowerVariable, true);
                        }
                    }
                }

                StartCoroutine(WaitAndStartConversation());
                animator.SetTrigger("Hide");
                tooltipManager.HideTooltipOnExit();

                isPresidentialPowersPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Runs after the Hide animation has had animationDelayTime to play; the save data it stores
    /// reflects the variables set in ClosePresidentialPowersPanel.
    /// </summary>
    IEnumerator WaitAndStartConversation()
    {
        yield return new WaitForSeconds(animationDelayTime);
        try
        {
            PersistenceManager.instance.suzerainUserSettings[0].presidentialPowersState = "ConversationInProgress";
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

    /// <summary>
    /// Sets the clicked toggle's labels from isOn, then ResetButtonStates recomputes every toggle,
    /// which may lock the others once three are on.
    /// </summary>
    public void OnValueChange(Toggle clickedToggle)
    {
        clickedToggle.transform.Find("DisabledLabel").gameObject.SetActive(false);
        clickedToggle.transform.Find("ClickedLabel").gameObject.SetActive(clickedToggle.isOn);
        clickedToggle.transform.Find("Label").gameObject.SetActive(!clickedToggle.isOn);

        ResetButtonStates();
    }

    /// <summary>
    /// With two toggles on, for example, every toggle that is not condition-disabled stays
    /// interactable, the two show ClickedLabel, and filledStepObjects[0] and [1] are activated.
    /// Turning on a third locks every unselected toggle with its DisabledLabel.
    /// </summary>
    void ResetButtonStates()
    {
        selectedToggles.Clear();

        foreach (GameObject filledStepObject in filledStepObjects)
        {
            filledStepObject.SetActive(false);
        }

        if (selectedToggles.Count <= 3)
        {
            foreach (Toggle presidentialPowerToggle in presidentialPowerToggles)
            {
                if (presidentialPowerToggle.isOn)
                {
                    selectedToggles.Add(presidentialPowerToggle);
                }
            }
        }

        // Exactly three selections lock each unselected toggle, including ones that are not
        // condition-disabled; PresidentialPowerHoverHandler reads that state as the limit being
        // reached.
        if (selectedToggles.Count == 3)
        {
            foreach (Toggle presidentialPowerToggle in presidentialPowerToggles)
            {
                if (!presidentialPowerToggle.isOn)
                {
                    presidentialPowerToggle.interactable = false;
                    presidentialPowerToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
                    presidentialPowerToggle.transform.Find("Label").gameObject.SetActive(false);
                    presidentialPowerToggle.transform.Find("DisabledLabel").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            foreach (Toggle presidentialPowerToggle in presidentialPowerToggles)
            {
                // Condition-disabled toggles stay locked here whatever the count.
                if (!presidentialPowerToggle.GetComponent<PresidentialPower>().isDisabledDueToCondition)
                {
                    presidentialPowerToggle.interactable = true;

                    // Find returns the toggle or null, and Unity's implicit bool conversion turns
                    // that into selected or not.
                    if (selectedToggles.Find(st => st == presidentialPowerToggle))
                    {
                        presidentialPowerToggle.transform.Find("Label").gameObject.SetActive(false);
                        presidentialPowerToggle.transform.Find("ClickedLabel").gameObject.SetActive(true);
                        presidentialPowerToggle.transform.Find("DisabledLabel").gameObject.SetActive(false);
                    }
                    else
                    {
                        presidentialPowerToggle.transform.Find("Label").gameObject.SetActive(true);
                        presidentialPowerToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
                        presidentialPowerToggle.transform.Find("DisabledLabel").gameObject.SetActive(false);
                    }
                }
                else
                {
                    presidentialPowerToggle.interactable = false;
                    presidentialPowerToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
                    presidentialPowerToggle.transform.Find("Label").gameObject.SetActive(false);
                    presidentialPowerToggle.transform.Find("DisabledLabel").gameObject.SetActive(true);
                }
            }
        }


        // Shows one step marker per selected toggle, in order; a null slot is skipped.
        for (int i = 0; i < selectedToggles.Count; i++)
        {
            if (filledStepObjects[i] != null)
            {
                filledStepObjects[i].SetActive(true);
            }
        }
    }
}
