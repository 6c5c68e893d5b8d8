/*
 * Drives the constitutional changes panel for one path, reformist or dictator, recording its
 * progress in the first user settings entry and saving after each step. Showing marks the path as
 * PanelInProgress. Closing waits a short delay, hides the panel, marks it ConversationInProgress,
 * reactivates the turn UI and starts the configured conversation. Hiding instead hands off to the
 * continue panel with the matching panel type. Section choices are written as Lua variables, and
 * the whole save data snapshot is stored in the settings.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConstitutionalChangesPanel : MonoBehaviour
{
    public bool isConstitutionalChangesPanelOn = false;
    public float animationDelayTime = 0.2f;
    public List<GameObject> sectionOptionsPanels = new List<GameObject>();
    public ConstitutionalChangePath constitutionalChangePath;
    public string conversationToStart;
    public GameObject constitutionalChangesContainer;
    public DialoguePanel dialoguePanel;
    public OnTurnStart onTurnStart;

    /// <summary>
    /// Taken from this GameObject in Start, so the show and hide methods work only after Start has
    /// run.
    /// </summary>
    private Animator animator;
    public ContinuePanel continuePanel;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// A path other than the two known values changes no state but still saves and shows the panel.
    /// </summary>
    public void ShowConstitutionalChangesPanel()
    {
        try
        {
            if (!isConstitutionalChangesPanelOn)
            {
                if (constitutionalChangePath == ConstitutionalChangePath.Reformist)
                {
                    PersistenceManager.instance.suzerainUserSettings[0].reformistConstitutionState = "PanelInProgress";
                }
                else if (constitutionalChangePath == ConstitutionalChangePath.Dictator)
                {
                    PersistenceManager.instance.suzerainUserSettings[0].dictatorConstitutionState = "PanelInProgress";
                }

                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
                animator.SetTrigger("Show");
                isConstitutionalChangesPanelOn = true;
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Leaves the saved state untouched and shows the continue panel with the type for this path;
    /// any path that isn't Dictator gets the Reformist type.
    /// </summary>
    public void HideConstitutionalChangesPanel()
    {
        if (isConstitutionalChangesPanelOn)
        {
            animator.SetTrigger("Hide");
            if (constitutionalChangePath == ConstitutionalChangePath.Dictator)
            {
                continuePanel.ShowContinuePanel(PanelType.DictatorConstitutionalChangesPanel);
            }
            else
            {
                continuePanel.ShowContinuePanel(PanelType.ReformistConstitutionalChangesPanel);
            }
            isConstitutionalChangesPanelOn = false;
        }
    }

    /// <summary>
    /// The flag is cleared at once, before the delay, so repeated calls during the wait start only
    /// one conversation.
    /// </summary>
    public void CloseConstitutionalChangesPanel()
    {
        if (isConstitutionalChangesPanelOn)
        {
            StartCoroutine(WaitAndStartConversation());
            isConstitutionalChangesPanelOn = false;
        }
    }

    private IEnumerator WaitAndStartConversation()
    {
        yield return new WaitForSeconds(animationDelayTime);

        try
        {
            animator.SetTrigger("Hide");

            if (constitutionalChangePath == ConstitutionalChangePath.Reformist)
            {
                PersistenceManager.instance.suzerainUserSettings[0].reformistConstitutionState = "ConversationInProgress";
            }
            else if (constitutionalChangePath == ConstitutionalChangePath.Dictator)
            {
                PersistenceManager.instance.suzerainUserSettings[0].dictatorConstitutionState = "ConversationInProgress";
            }

            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
            // The state is saved before the conversation starts, so saved data already records the
            // conversation as in progress.
            onTurnStart.ActivateUI();

            dialoguePanel.StartConversation(conversationToStart);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// The section name is used directly as a trigger name on the container's Animator.
    /// </summary>
    public void GoToSection(string sectionName)
    {
        try
        {
            Animator constitutionalChangesAnimator = constitutionalChangesContainer.GetComponent<Animator>();
            constitutionalChangesAnimator.SetTrigger(sectionName);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Each toggle with a nonempty variable name sets that Lua variable to its on state; toggles
    /// without one are skipped. The full Dialogue System save data is then captured and saved with
    /// the settings.
    /// </summary>
    public void SaveSectionOptions(SectionOptionToggleGroup sectionOptionToggleGroup)
    {
        try
        {
            foreach (Toggle toggle in sectionOptionToggleGroup.toggles)
            {
                var variableName = toggle.GetComponent<SectionOptionToggle>().variableName;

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

            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
