/*
 * Shows a hub panel for the chosen city once the camera has locked onto it, in one of two states.
 * OpenCityHubPanel records the city and closes the country hub. If a state is already visible, it
 * hides it and waits briefly before moving the camera. It then waits for the camera to report it
 * is on target before ShowPanel picks a state from the city's Token. CloseCityHubPanel plays Hide
 * and clears the shared fields, and a delayed coroutine deactivates both states unless the panel
 * was reopened in the meantime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class CityHubPanel : MonoBehaviour
{
    public GameObject city;
    public GameObject currentCityHubState;
    public GameObject defaultCityHubState;
    public GameObject triggerCityHubState;
    public CityInformationPanel cityInformationPanel;
    public PresidentialPowersPanel presidentialPowersPanel;
    public BudgetPanel budgetPanel;
    public PrivatisationNationalisationPanel privatisationNationalisationPanel;
    public ConstitutionalChangesPanel reformistConstitutionalChangesPanel;
    public ConstitutionalChangesPanel dictatorConstitutionalChangesPanel;
    public EmergencyActPanel emergencyActPanel;
    public ContinuePanel continuePanel;
    public SoundEffectManager soundEffectManager;
    public InputManager inputManager;
    public DialoguePanel dialoguePanel;
    public BillPanel billPanel;
    public ContinueBillPanel continueBillPanel;
    public DecisionPanel decisionPanel;
    public ContinueDecisionPanel continueDecisionPanel;
    public CountryHubPanel countryHubPanel;
    public bool isCityHubPanelOn;
    public float hidePanelAndMoveCameraDelay = 0.1f;
    public Sprite adminIcon;
    public Sprite economyIcon;
    public Sprite diplomacyIcon;
    public Sprite infrasIcon;
    public Sprite personalIcon;
    public Sprite securityIcon;
    public Sprite welfareIcon;
    public Sprite billIcon;
    public Sprite decisionIcon;
    public Sprite disabledAdminIcon;
    public Sprite disabledEconomyIcon;
    public Sprite disabledDiplomacyIcon;
    public Sprite disabledInfrasIcon;
    public Sprite disabledPersonalIcon;
    public Sprite disabledSecurityIcon;
    public Sprite disabledWelfareIcon;
    public Sprite disabledBillIcon;
    public Sprite disabledDecisionIcon;
    public Sprite reportIcon;
    public CameraController cameraController;

    public void OpenCityHubPanel(GameObject city)
    {
        try
        {
            // Opening the same city again does nothing. After CloseCityHubPanel sets city to null,
            // any city, including the previous one, passes this check.
            if (this.city != city)
            {
                this.city = city;
                isCityHubPanelOn = true;
                // Stale Show or Hide triggers are cleared first, so they cannot fire on top of the
                // new sequence.
                ResetAnimatorTriggers();
                if (countryHubPanel.isCountryHubPanelOn) { countryHubPanel.CloseCountryHubPanel(); }
                // A visible state is hidden first, and the camera moves only after
                // hidePanelAndMoveCameraDelay (0.1 s by default), so the Hide animation starts
                // before the camera pans.
                if (currentCityHubState != null && currentCityHubState.activeSelf)
                {
                    StartCoroutine(HidePanelAndMoveCamera());
                }
                else
                {
                    cameraController.HubCameraLock(city);
                    StartCoroutine(WaitAndShowCityHubPanel());
                }
            }
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    private IEnumerator HidePanelAndMoveCamera()
    {
        currentCityHubState.GetComponent<Animator>().SetTrigger("Hide");
        yield return new WaitForSeconds(hidePanelAndMoveCameraDelay);
        cameraController.HubCameraLock(city);
        StartCoroutine(WaitAndShowCityHubPanel());
    }

    private IEnumerator WaitAndShowCityHubPanel()
    {
        // The flag is cleared before waiting so that a true left over from an earlier move cannot
        // end the wait at once. The wait lasts until cameraController sets it to true again.
        cameraController.isCameraOnTarget = false;
        yield return new WaitUntil(() => cameraController.isCameraOnTarget);
        ShowPanel();
    }

    public void CloseCityHubPanel()
    {
        try
        {
            ResetAnimatorTriggers();
            // Each state is checked on its own. Only the states that are active get a Hide
            // trigger, and each of them starts its own disabling coroutine.
            if (defaultCityHubState.activeSelf)
            {
                defaultCityHubState.GetComponent<Animator>().SetTrigger("Hide");
                StartCoroutine(WaitAndDisablePanel());
            }
            if (triggerCityHubState.activeSelf)
            {
                triggerCityHubState.GetComponent<Animator>().SetTrigger("Hide");
                StartCoroutine(WaitAndDisablePanel());
            }
            // currentCityHubState is cleared too, so a later open goes straight to the camera lock
            // instead of hiding a state first.
            city = null;
            isCityHubPanelOn = false;
            currentCityHubState = null;
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    private IEnumerator WaitAndDisablePanel()
    {
        yield return new WaitForSeconds(0.1f);
        // If the panel was reopened within the 0.1 s wait, isCityHubPanelOn is true again and the
        // states stay active, so the new Show is not cut off.
        if (isCityHubPanelOn) { yield break; }
        triggerCityHubState.SetActive(false);
        defaultCityHubState.SetActive(false);
    }

    public void OpenCityInformationPanel()
    {
        try
        {
            // The information panel is opened before closing the hub, because CloseCityHubPanel
            // sets city to null.
            cityInformationPanel.OpenCityInformationPanel(city);
            CloseCityHubPanel();
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    private void ShowPanel()
    {
        try
        {
            // Without a city or a Token nothing is shown, and currentCityHubState keeps its
            // previous value.
            if (city != null && city.GetComponent<Token>() != null)
            {
                List<Conversation> conversations = city.GetComponent<Token>().conversations;
                List<Report> reports = city.GetComponent<Token>().reports;
                List<Bill> bills = city.GetComponent<Token>().bills;
                List<Decision> decisions = city.GetComponent<Token>().decisions;

                // Any single pending item selects the trigger state. An item is pending if it is
                // an enabled, unfinished conversation other than the one DialogueManager last
                // started; a report whose condition variable is non-empty and true in Lua and that
                // is not done; or an enabled, unfinished bill or decision. For example, a city
                // whose only item is the conversation that was just started still gets the default
                // state.
                if (conversations.Find(cc => cc.isEnabled && cc.isConversationDone == false && cc.conversationName != DialogueManager.LastConversationStarted) != null
                    || reports.Find(r => !string.IsNullOrEmpty(r.conditionVariable) && DialogueLua.GetVariable(r.conditionVariable).AsBool && r.isReportDone == false) != null
                    || bills.Find(cb => cb.isEnabled && cb.isBillDone == false) != null
                    || decisions.Find(cd => cd.isEnabled && cd.isDecisionDone == false) != null)
                {
                    defaultCityHubState.SetActive(false);
                    triggerCityHubState.SetActive(true);
                    triggerCityHubState.GetComponent<TriggerCityHubState>().OpenTriggerCityHubState(city, conversations, reports, bills, decisions);
                    // Setting the vertical scrollbar to 1 shows the top of the list each time the
                    // panel opens.
                    triggerCityHubState.GetComponent<TriggerCityHubState>().scrollView.GetComponent<UnityEngine.UI.ScrollRect>().verticalScrollbar.value = 1f;
                    triggerCityHubState.GetComponent<Animator>().SetTrigger("Show");
                    currentCityHubState = triggerCityHubState;
                }
                else
                {
                    defaultCityHubState.SetActive(true);
                    triggerCityHubState.SetActive(false);
                    defaultCityHubState.GetComponent<DefaultCityHubState>().OpenDefaultCityHubState(city);
                    defaultCityHubState.GetComponent<Animator>().SetTrigger("Show");
                    currentCityHubState = defaultCityHubState;
                }
            }
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    /// <summary>
    /// Resets both triggers on both animators so that a trigger set but not yet consumed cannot
    /// play later.
    /// </summary>
    private void ResetAnimatorTriggers()
    {
        try
        {
            defaultCityHubState.GetComponent<Animator>().ResetTrigger("Show");
            defaultCityHubState.GetComponent<Animator>().ResetTrigger("Hide");
            triggerCityHubState.GetComponent<Animator>().ResetTrigger("Show");
            triggerCityHubState.GetComponent<Animator>().ResetTrigger("Hide");
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }
}
