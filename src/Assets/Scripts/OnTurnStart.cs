/*
 * Decides how a turn opens when the scene starts. It can resume a panel or that panel's follow-up
 * conversation from saved user settings, show the first-turn customization or promises panel, play
 * the turn's start conversation, or only reveal the HUD. Start hides the cursor and takes the
 * first start conversation. WaitAndInitialize then waits a frame and launches exactly one delayed
 * coroutine through an ordered chain of checks. Most of those coroutines call ActivateUI, which
 * plays the HUD show animations once and turns the cursor back on after a delay. ClearPanelState
 * resets a panel's saved state once its conversation ends and writes the settings back to disk.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class OnTurnStart : MonoBehaviour
{
    #region PublicVariables

    /// <summary>
    /// Set by ActivateUI after its first successful run; while true, later ActivateUI calls do
    /// nothing.
    /// </summary>
    public bool isUiActivated = false;
    public DialoguePanel dialoguePanel;
    public CustomizationPanel customizationPanel;
    public GameObject promisesPanel;
    public VariableManager variableManager;
    public TokenManager tokenManager;
    public BudgetPanel budgetPanel;
    public GameObject newsButton;
    public ConstitutionalChangesPanel reformistConsitutionalChangesPanel;
    public ConstitutionalChangesPanel dictatorConsitutionalChangesPanel;
    public EmergencyActPanel autocratEmergencyActPanel;
    public PresidentialPowersPanel presidentialPowersPanel;
    public PrivatisationNationalisationPanel privatisationNationalisationPanel;
    public GameObject mapScroller;
    public GameObject offScreenIndicatorManager;
    public GameObject turnManager;
    public CharacterCustomizationManager characterCustomizationManager;
    public GameObject bottomLeftPanel;
    public GameObject topLeftPanel;
    public GameObject rightPanelButtonContainer;
    public GameObject notepadPanel;
    public GrainEffect grainEffect;
    public Conversation conversation;
    /// <summary>
    /// Used in seconds by every panel coroutine, not only the promises one.
    /// </summary>
    public float promisesPanelDelay = 6.0f;
    /// <summary>
    /// Seconds before a conversation starts, and before the HUD is revealed in the fallback case.
    /// </summary>
    public float startConversationDelay = 2.0f;
    /// <summary>
    /// Seconds between ActivateUI and the cursor being turned on.
    /// </summary>
    public float mouseActivationDelay = 1.0f;

    #endregion

    #region PrivateAndProtectedVariables

    #endregion

    #region UnityCallBackAndEventHandlingMethods

    void Start()
    {
        try
        {
            // The cursor stays off until one of the coroutines turns it on.
            GameManager.instance.isCursorOn = false;

            // Only the first loaded start conversation is used. If none loads, this is null, and
            // WaitAndInitialize then falls through to just revealing the HUD.
            conversation = variableManager.LoadOnTurnStartConversations().FirstOrDefault();

            StartCoroutine(WaitAndInitialize());
        }
        catch (System.Exception ex)
        {
            // Only the stack trace is logged, not the exception message.
            Log.Error(ex.StackTrace);
        }

    }

    #endregion

    #region PrivateHelperMethods

    IEnumerator WaitAndInitialize()
    {
        // Defers the decision until the end of the current frame, so it runs after the Start calls
        // of this frame.
        yield return new WaitForEndOfFrame();

        // On turn 1, an unfinished customization outranks everything. yield break stops here, so
        // no other panel or conversation is opened this load.
        if (turnManager.GetComponent<TurnManager>().turnNo == 1)
        {
#pragma warning disable RCS1003 // Add braces (when expression spans over multiple lines).
            if (!PixelCrushers.DialogueSystem.DialogueLua.GetVariable("CustomizationVar.CustomizationCompleted").AsBool)
#pragma warning restore RCS1003 // Add braces (when expression spans over multiple lines).
            {
                grainEffect.ShowGrainEffect();
                StartCoroutine(WaitAndShowCustomizationPanel());
                yield break;
            }
        }

        // The order of these checks is the priority, and exactly one branch runs. For example, if
        // budgetState is "PanelInProgress" and reformistConstitutionState is
        // "ConversationInProgress", only the budget panel reopens. "PanelInProgress" reopens a
        // panel, while "ConversationInProgress" restarts that panel's conversationToStart. Only
        // the first settings entry is read.
        if (turnManager.GetComponent<TurnManager>().turnNo == 1 && PersistenceManager.instance.suzerainUserSettings[0].isPromisesPanelCompleted == false)
        {
            grainEffect.ShowGrainEffect();
            StartCoroutine(WaitAndShowPromisesPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].budgetState == "PanelInProgress")
        {
            StartCoroutine(WaitAndShowBudgetPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].budgetState == "ConversationInProgress")
        {
            StartCoroutine(WaitAndStartConversationWithName(budgetPanel.conversationToStart));
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].reformistConstitutionState == "PanelInProgress")
        {
            StartCoroutine(WaitAndShowReformistConstitutionalChangesPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].reformistConstitutionState == "ConversationInProgress")
        {
            StartCoroutine(WaitAndStartConversationWithName(reformistConsitutionalChangesPanel.conversationToStart));
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].dictatorConstitutionState == "PanelInProgress")
        {
            StartCoroutine(WaitAndShowDictatorConstitutionalChangesPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].dictatorConstitutionState == "ConversationInProgress")
        {
            StartCoroutine(WaitAndStartConversationWithName(dictatorConsitutionalChangesPanel.conversationToStart));
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].autocratConstitutionState == "PanelInProgress")
        {
            StartCoroutine(WaitAndShowAutocratConstitutionalChangesPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].autocratConstitutionState == "ConversationInProgress")
        {
            StartCoroutine(WaitAndStartConversationWithName(autocratEmergencyActPanel.conversationToStart));
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].presidentialPowersState == "PanelInProgress")
        {
            StartCoroutine(WaitAndShowPresidentialPowersPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].presidentialPowersState == "ConversationInProgress")
        {
            StartCoroutine(WaitAndStartConversationWithName(presidentialPowersPanel.conversationToStart));
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].privatisationNationalisationState == "NationalisationPanelInProgress")
        {
            StartCoroutine(WaitAndShowNationalisationPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].privatisationNationalisationState == "PrivatisationPanelInProgress")
        {
            StartCoroutine(WaitAndShowPrivatisationPanel());
        }
        else if (PersistenceManager.instance.suzerainUserSettings[0].privatisationNationalisationState == "ConversationInProgress")
        {
            StartCoroutine(WaitAndStartConversationWithName(privatisationNationalisationPanel.conversationToStart));
        }        
        else if (conversation != null && conversation.isConversationDone == false)
        {
            grainEffect.ShowGrainEffect();
            StartCoroutine(WaitAndStartConversation());
        }
        else
        {
            StartCoroutine(WaitAndActivateUI());
        }
           
    }

    /// <summary>
    /// Resumes a panel's follow-up conversation by name. Unlike ActivateUI's delayed cursor, the
    /// cursor is turned on at once, so the player can interact with the dialogue immediately.
    /// </summary>
    IEnumerator WaitAndStartConversationWithName(string conversationName)
    {
        yield return new WaitForSeconds(startConversationDelay);

        try
        {
            ActivateUI();
            offScreenIndicatorManager.SetActive(true);
            turnManager.SetActive(true);

            GameManager.instance.isCursorOn = true;
            dialoguePanel.StartConversation(conversationName);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// All panel coroutines follow one pattern: wait promisesPanelDelay, reveal the HUD, turn on
    /// the cursor immediately, then open the panel. If an exception is thrown, it is logged and the
    /// panel stays closed.
    /// </summary>
    IEnumerator WaitAndShowDictatorConstitutionalChangesPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();		
            GameManager.instance.isCursorOn = true;
            dictatorConsitutionalChangesPanel.ShowConstitutionalChangesPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// The autocrat constitution state opens the emergency act panel rather than a constitutional
    /// changes panel.
    /// </summary>
    IEnumerator WaitAndShowAutocratConstitutionalChangesPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();		
            GameManager.instance.isCursorOn = true;
            autocratEmergencyActPanel.ShowEmergencyActPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator WaitAndShowPresidentialPowersPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();		
            GameManager.instance.isCursorOn = true;
            presidentialPowersPanel.OpenPresidentialPowersPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Nationalisation and privatisation open different panels of the same component.
    /// </summary>
    IEnumerator WaitAndShowNationalisationPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();		
            GameManager.instance.isCursorOn = true;
            privatisationNationalisationPanel.OpenNationalisationPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator WaitAndShowPrivatisationPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();		
            GameManager.instance.isCursorOn = true;
            privatisationNationalisationPanel.OpenPrivatisationPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator WaitAndShowReformistConstitutionalChangesPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();	
            GameManager.instance.isCursorOn = true;
            reformistConsitutionalChangesPanel.ShowConstitutionalChangesPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator WaitAndShowBudgetPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            ActivateUI();	
            GameManager.instance.isCursorOn = true;
            budgetPanel.OpenBudgetPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// ActivateUI is not called here, so the HUD stays hidden while customization is shown.
    /// </summary>
    IEnumerator WaitAndShowCustomizationPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            GameManager.instance.isCursorOn = true;
            customizationPanel.OpenCustomizationPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// As with customization, the HUD is not revealed here; the grain effect is shown by the caller
    /// before this starts.
    /// </summary>
    IEnumerator WaitAndShowPromisesPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        try
        {
            GameManager.instance.isCursorOn = true;
            promisesPanel.GetComponent<PromisesPanel>().OpenPromisesPanel();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Reveals the HUD and enables the off-screen indicators and turn manager before starting the
    /// dialogue. Whether the dialogue actually starts is decided by
    /// StartOnStartConversationIfValid.
    /// </summary>
    public IEnumerator WaitAndStartConversation()
    {
        yield return new WaitForSeconds(startConversationDelay);

        try
        {
            ActivateUI();	
            offScreenIndicatorManager.SetActive(true);
            turnManager.SetActive(true);

            StartOnStartConversationIfValid();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Starts the stored start conversation only if it exists, is enabled and is not done;
    /// otherwise it does nothing. Each call that passes these checks starts the conversation again.
    /// </summary>
    public void StartOnStartConversationIfValid()
    {
        try
        {
            if (conversation != null && conversation.isEnabled == true && conversation.isConversationDone == false)
            {
                dialoguePanel.StartConversation(conversation.conversationName);
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator WaitAndActivateUI()
    {
        yield return new WaitForSeconds(startConversationDelay);

        ActivateUI();
    }

    /// <summary>
    /// A panel's follow-up conversation has ended: clear the panel's state so that a later load no longer restarts it.
    /// </summary>
    public void ClearPanelState(string conversationName)
    {
        // The settings object at index 0 is changed in place, and then the whole list is saved.
        try
        {
            SuzerainUserSettings settings = PersistenceManager.instance.suzerainUserSettings[0];
            // Each check stands on its own, so if two panels share a conversationToStart, both
            // states are cleared. A name that matches no panel clears nothing.
            if (conversationName == budgetPanel.conversationToStart) settings.budgetState = "";
            if (conversationName == reformistConsitutionalChangesPanel.conversationToStart) settings.reformistConstitutionState = "";
            if (conversationName == dictatorConsitutionalChangesPanel.conversationToStart) settings.dictatorConstitutionState = "";
            if (conversationName == autocratEmergencyActPanel.conversationToStart) settings.autocratConstitutionState = "";
            if (conversationName == presidentialPowersPanel.conversationToStart) settings.presidentialPowersState = "";
            if (conversationName == privatisationNationalisationPanel.conversationToStart) settings.privatisationNationalisationState = "";
            // Saves even when no state was cleared.
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void ActivateUI()
    {
        try
        {
            // The flag makes repeated calls harmless, since every coroutine above may call this.
            if (isUiActivated == false)
            {
                characterCustomizationManager.InitializePortrait();

                // Runs as a separate coroutine, so the cursor comes on mouseActivationDelay
                // seconds later. Callers that set isCursorOn themselves turn it on earlier.
                StartCoroutine(WaitAndEnableCursor());

                // These trigger names must match parameters in each panel's Animator; notepadPanel
                // uses "Start" while the others use "Show".
                topLeftPanel.GetComponent<Animator>().SetTrigger("Show");
                rightPanelButtonContainer.GetComponent<Animator>().SetTrigger("Show");
                notepadPanel.GetComponent<Animator>().SetTrigger("Start");
                bottomLeftPanel.GetComponent<Animator>().SetTrigger("Show");
                newsButton.GetComponent<Animator>().SetTrigger("Show");

                mapScroller.SetActive(true);       

                // Set only after every step succeeds. If a step throws, the flag stays false, and
                // the next call repeats the whole sequence, including the steps that already ran.
                isUiActivated = true;
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Ends by turning the cursor on even if a caller has turned it off in the meantime.
    /// </summary>
    IEnumerator WaitAndEnableCursor()
    {
        yield return new WaitForSeconds(mouseActivationDelay);

        GameManager.instance.isCursorOn = true;
    }

    #endregion
}
