/*
 * Runs a promises panel split into sections. Update enables Next only while the economy, diplomacy
 * and immigration toggle groups each have a toggle on. Each section's choices are written to
 * dialogue Lua variables and saved. Closing marks the panel completed, saves, reactivates the turn
 * UI and starts the turn-start conversation if it is valid.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public class PromisesPanel : MonoBehaviour
{
    public GameObject promisesPanelContainer;
    public GameObject rightPanelButtonContainer;
    public TopLeftPanel topLeftPanel;
    public OnTurnStart onTurnStart;
    public Button nextButton;
    public Button doneButton;
    public ToggleGroup economyToggleGroup;
    public ToggleGroup diplomacyToggleGroup;
    public ToggleGroup immigrationToggleGroup;
    public Animator promisesPanelContainerAnimator;
    public List<GameObject> sectionOptionsPanels = new List<GameObject>();

    Animator animator;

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

    void Update()
    {
        // This is checked every frame, so Next turns off again as soon as any of the three groups
        // has no toggle on.
        nextButton.interactable = economyToggleGroup.AnyTogglesOn() && diplomacyToggleGroup.AnyTogglesOn() &&
                                  immigrationToggleGroup.AnyTogglesOn();
    }

    public void OpenPromisesPanel()
    {
        try
        {
            animator.SetTrigger("Show");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ClosePromisesPanel()
    {
        try
        {
            animator.SetTrigger("Hide");
            // The completion flag and the dialogue variables are saved before the turn UI resumes.
            PersistenceManager.instance.suzerainUserSettings[0].isPromisesPanelCompleted = true;
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                PersistenceManager.instance.suzerainUserSettings);
            onTurnStart.ActivateUI();
            onTurnStart.StartOnStartConversationIfValid();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void GoToSection(string sectionName)
    {
        try
        {
            // The section name is used directly as an animator trigger on the container, so it
            // must match a trigger defined there.
            promisesPanelContainerAnimator.SetTrigger(sectionName);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void SaveSectionOptions(SectionOptionToggleGroup sectionOptionToggleGroup)
    {
        try
        {
            foreach (var toggle in sectionOptionToggleGroup.toggles)
            {
                var variableName = toggle.GetComponent<SectionOptionToggle>().variableName;
                // Toggles without a variable name are skipped. Every other toggle writes true or
                // false, so a choice that was switched off is cleared rather than left true.
                if (string.IsNullOrEmpty(variableName)) continue;
                if (toggle.isOn)
                {
                    DialogueLua.SetVariable(variableName, true);
                }
                else
                {
                    DialogueLua.SetVariable(variableName, false);
                }
            }

            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                PersistenceManager.instance.suzerainUserSettings);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
