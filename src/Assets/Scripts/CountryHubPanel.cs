/*
 * Manages the hub panel shown beside a selected country token, choosing between a plain state and
 * a trigger state that lists pending conversations and reports. OpenCountryHubPanel ignores a
 * repeat open for the same country; otherwise it records the country, closes the city hub, and
 * either hides the visible state before moving the camera or moves it at once.
 * WaitAndShowCountryHubPanel then waits for the camera controller to report it is on target before
 * ShowPanel picks a state, animates it in and records it in currentCountryHubState.
 * CloseCountryHubPanel hides the active state and clears the country, and WaitAndDisablePanel
 * deactivates both states shortly after unless the hub has been reopened meanwhile.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CountryHubPanel : MonoBehaviour
{
    /// <summary>
    /// The country the hub is showing, null when closed; OpenCountryHubPanel compares against it to
    /// skip reopening the same one.
    /// </summary>
    public GameObject country;
    /// <summary>
    /// The state last shown by ShowPanel, cleared on close; used to decide whether a Hide animation
    /// must play before the camera moves.
    /// </summary>
    public GameObject currentCountryHubState;

    public GameObject defaultCountryHubState;
    public GameObject triggerCountryHubState;

    public PresidentialPowersPanel presidentialPowersPanel;
    public BudgetPanel budgetPanel;
    public PrivatisationNationalisationPanel privatisationNationalisationPanel;
    public ConstitutionalChangesPanel reformistConstitutionalChangesPanel;
    public ConstitutionalChangesPanel dictatorConstitutionalChangesPanel;
    public EmergencyActPanel emergencyActPanel;

    public ContinuePanel continuePanel;
    public BillPanel billPanel;
    public ContinueBillPanel continueBillPanel;
    public DecisionPanel decisionPanel;
    public ContinueDecisionPanel continueDecisionPanel;
    public CountryInformationPanel countryInformationPanel;

    public SoundEffectManager soundEffectManager;
    public InputManager inputManager;

    public DialoguePanel dialoguePanel;

    public CityHubPanel cityHubPanel;

    public bool isCountryHubPanelOn;

    /// <summary>
    /// Icon sprites that TriggerCountryHubState picks by conversation type, with greyed variants
    /// for rows that can't be clicked yet.
    /// </summary>
    public Sprite adminIcon;
    public Sprite economyIcon;
    public Sprite diplomacyIcon;
    public Sprite infrasIcon;
    public Sprite personalIcon;
    public Sprite securityIcon;
    public Sprite welfareIcon;

    public Sprite disabledAdminIcon;
    public Sprite disabledEconomyIcon;
    public Sprite disabledDiplomacyIcon;
    public Sprite disabledInfrasIcon;
    public Sprite disabledPersonalIcon;
    public Sprite disabledSecurityIcon;
    public Sprite disabledWelfareIcon;

    public Sprite reportIcon;

    public CameraController cameraController;
    /// <summary>
    /// Seconds between hiding the current state and moving the camera to the new country.
    /// </summary>
    public float hidePanelAndMoveCameraDelay = 0.1f;

    public void OpenCountryHubPanel(GameObject country)
    {
        try
        {
            if (this.country != country)
            {
                this.country = country;
                // Set before any coroutine starts, so a WaitAndDisablePanel still pending from an
                // earlier close sees the hub as open and leaves the states active.
                isCountryHubPanelOn = true;

                // Clears stale Show and Hide triggers so one queued by an earlier open or close
                // doesn't fire on the new state.
                ResetAnimatorTriggers();
                if (cityHubPanel.isCityHubPanelOn) cityHubPanel.CloseCityHubPanel();

                // Closes currently active triggerCountryHubState and defaultCountryHubState
                if (currentCountryHubState != null && currentCountryHubState.activeSelf)
                {
                    StartCoroutine(HidePanelAndMoveCamera());
                }
                else
                {
                    cameraController.HubCameraLock(country);
                    StartCoroutine(WaitAndShowCountryHubPanel());
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    private IEnumerator HidePanelAndMoveCamera()
    {
        currentCountryHubState.GetComponent<Animator>().SetTrigger("Hide");
        yield return new WaitForSeconds(hidePanelAndMoveCameraDelay);

        // Reads the field, so the camera targets whichever country is recorded when the delay
        // ends.
        cameraController.HubCameraLock(country);
        StartCoroutine(WaitAndShowCountryHubPanel());
    }

    private IEnumerator WaitAndShowCountryHubPanel()
    {
        // Cleared first so the wait below ends only after the flag is set true again for the new
        // target.
        cameraController.isCameraOnTarget = false;
        yield return new WaitUntil(() => cameraController.isCameraOnTarget == true);
        ShowPanel();
    }

    public void CloseCountryHubPanel()
    {
        try
        {
            ResetAnimatorTriggers();

            if (defaultCountryHubState.activeSelf)
            {
                defaultCountryHubState.GetComponent<Animator>().SetTrigger("Hide");
                // Both branches can start this coroutine; each run deactivates both states, so
                // running it twice gives the same result.
                StartCoroutine(WaitAndDisablePanel());
            }

            if (triggerCountryHubState.activeSelf)
            {
                triggerCountryHubState.GetComponent<Animator>().SetTrigger("Hide");
                StartCoroutine(WaitAndDisablePanel());
            }

            // Cleared at once, while the Hide animation still plays, so WaitAndDisablePanel sees
            // the hub as closed.
            country = null;
            isCountryHubPanelOn = false;
            currentCountryHubState = null;
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    private IEnumerator WaitAndDisablePanel()
    {
        yield return new WaitForSeconds(0.1f);
        // If the hub was reopened within the 0.1 s wait, both states are left active so the new
        // opening is not undone.
        if (isCountryHubPanelOn) { yield break; }
        triggerCountryHubState.SetActive(false);
        defaultCountryHubState.SetActive(false);
    }

    public void OpenCountryInformationPanel()
    {
        try
        {
            countryInformationPanel.OpenCountryInformationPanel(country);
            // The information panel is opened first because CloseCountryHubPanel clears country.
            CloseCountryHubPanel();
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    private void ShowPanel()
    {
        try
        {
            if (country != null && country.GetComponent<CountryToken>() != null)
            {
                var conversations = country.GetComponent<CountryToken>().conversations;
                var reports = country.GetComponent<CountryToken>().countryReports;

                // Check if there are any uncompleted & enabled conversations
                if (conversations.Find(cc => cc.isEnabled == true && cc.isConversationDone == false && cc.conversationName != DialogueManager.LastConversationStarted) != null || reports.Find(r => { if (!string.IsNullOrEmpty(r.conditionVariable)) { return DialogueLua.GetVariable(r.conditionVariable).AsBool == true && r.isReportDone == false; } else return false; }) != null)
                {
                    // The test above uses the same filters as TriggerCountryHubState, so the
                    // trigger state opens when it would list at least one item: an enabled,
                    // unfinished conversation other than the last one started, or a report whose
                    // Lua condition variable is true and which isn't done.
                    defaultCountryHubState.SetActive(false);
                    triggerCountryHubState.SetActive(true);

                    // Open Trigger Country Hub State
                    triggerCountryHubState.GetComponent<TriggerCountryHubState>().OpenTriggerCountryHubState(country, conversations, reports);
                    // Reset each time so a reopened list doesn't keep the previous scroll
                    // position.
                    triggerCountryHubState.GetComponent<TriggerCountryHubState>().scrollView.GetComponent<ScrollRect>().verticalScrollbar.value = 1;
                    triggerCountryHubState.GetComponent<Animator>().SetTrigger("Show");
                    currentCountryHubState = triggerCountryHubState;
                }
                else
                {
                    defaultCountryHubState.SetActive(true);
                    triggerCountryHubState.SetActive(false);

                    // Open Default Country Hub State
                    defaultCountryHubState.GetComponent<DefaultCountryHubState>().OpenDefaultCountryHubState(country);
                    defaultCountryHubState.GetComponent<Animator>().SetTrigger("Show");
                    currentCountryHubState = defaultCountryHubState;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    private void ResetAnimatorTriggers()
    {
        try
        {
            // Failures here are logged and swallowed, so the calling open or close carries on.
            defaultCountryHubState.GetComponent<Animator>().ResetTrigger("Show");
            defaultCountryHubState.GetComponent<Animator>().ResetTrigger("Hide");
            triggerCountryHubState.GetComponent<Animator>().ResetTrigger("Show");
            triggerCountryHubState.GetComponent<Animator>().ResetTrigger("Hide");
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }
}
