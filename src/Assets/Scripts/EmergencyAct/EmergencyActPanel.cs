/*
 * Runs the emergency act panel and records its progress. Showing it stores "PanelInProgress" as
 * autocratConstitutionState in the first user settings entry and saves. Sections are switched by
 * animator triggers on the container. SaveSectionOptions writes each toggle's state to its Lua
 * variable and saves the Dialogue System data. CloseEmergencyActPanel waits animationDelayTime,
 * hides the panel, stores "ConversationInProgress", activates the turn UI and starts
 * conversationToStart. HideEmergencyActPanel instead hands off to the continue panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

public class EmergencyActPanel : MonoBehaviour
{
    public bool isEmergencyActPanelOn;
    public string conversationToStart;
    public float animationDelayTime = 0.2f;
    public GameObject emergencyActPanelContainer;
    public DialoguePanel dialoguePanel;
    public OnTurnStart onTurnStart;
    private Animator animator;
    public List<GameObject> sectionOptionsPanels = new List<GameObject>();

    public ContinuePanel continuePanel;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowEmergencyActPanel()
    {
        try
        {
            // The flag stops repeated calls from saving the state again and retriggering the
            // animation.
            if (isEmergencyActPanelOn == false)
            {
                PersistenceManager.instance.suzerainUserSettings[0].autocratConstitutionState = "PanelInProgress";
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
                
                animator.SetTrigger("Show");
                isEmergencyActPanelOn = true;            
            }    
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    public void HideEmergencyActPanel()
    {
        if (isEmergencyActPanelOn == true)
        {
            animator.SetTrigger("Hide");
            continuePanel.ShowContinuePanel(PanelType.EmergencyActPanel);
            isEmergencyActPanelOn = false;
        }
    }

    public void CloseEmergencyActPanel()
    {
        if (isEmergencyActPanelOn == true)
        {
            StartCoroutine(WaitAndStartConversation());
            // The flag is cleared at once, before the coroutine runs, so a second close during the
            // delay starts no second conversation.
            isEmergencyActPanelOn = false;
        }
    }

    IEnumerator WaitAndStartConversation()
    {
        yield return new WaitForSeconds(animationDelayTime);

        try
        {
            animator.SetTrigger("Hide");

            PersistenceManager.instance.suzerainUserSettings[0].autocratConstitutionState = "ConversationInProgress";
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);

            onTurnStart.ActivateUI();
            dialoguePanel.StartConversation(conversationToStart);
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    public void GoToSection(string sectionName)
    {
        try
        {
            // sectionName is used directly as the trigger name on the container's Animator.
            emergencyActPanelContainer.GetComponent<Animator>().SetTrigger(sectionName);
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    public void SaveSectionOptions(SectionOptionToggleGroup sectionOptionToggleGroup)
    {
        try
        {
            foreach (var toggle in sectionOptionToggleGroup.toggles)
            {
                // Toggles with an empty variable name are skipped. The others set their Lua
                // variable to true when on and false when off, so unchecked options are written
                // too.
                string variableName = toggle.GetComponent<SectionOptionToggle>().variableName;

                 if (!string.IsNullOrEmpty(variableName))
                 {
                    if (toggle.isOn)
                    {   
                        DialogueLua.SetVariable(variableName, true);
                    }
                    else
                    {                        
                        DialogueLua.SetVariable(variableName, false);
                    }
                 }
            }        

            // The snapshot is taken after every variable is set, so the saved data includes this
            // group's choices.
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PixelCrushers.DialogueSystem.PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }
}
