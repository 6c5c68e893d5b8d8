/*
 * Switches the game into dialogue mode and back out. StartConversation starts a Dialogue System
 * conversation and opens the panel. OpenPanel shows the grain effect; closes the hub, information,
 * report, connections and overview panels; turns off token indicators; and clears the active
 * conversant. ClosePanel hides the grain, brings back the continue panel and indicators, and zooms
 * the camera out after a short delay. The isOn flag makes repeated open or close calls do nothing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

public class DialoguePanel : MonoBehaviour
{
    public Conversation currentConversation;
    public TokenManager tokenManager;
    public CityHubPanel cityHubPanel;
    public CountryHubPanel countryHubPanel;
    public CityInformationPanel cityInformationPanel;
    public CountryInformationPanel countryInformationPanel;
    public ReportPanel reportPanel;
    public CountryReportPanel countryReportPanel;
    public PoliticalConnectionsPanel politicalConnectionsPanel;
    public OverviewPanel overviewPanel;
    public ContinueDialoguePanel continueDialoguePanel;
    public ConversantsPanel conversantsPanel;
    public VariableManager variableManager;
    public GrainEffect grainEffect;
    public GameObject hideButton;
    public bool isOn = false;
    private Animator animator;
    public CameraController cameraController;

    private void Start()
    {
        // Clicks register on the hide button only where its image alpha is at least 0.1, so
        // transparent parts of the sprite let clicks through.
        hideButton.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
        // OpenPanel and ClosePanel use this cached animator, so they rely on Start having run.
        animator = GetComponent<Animator>();
    }

    public void StartConversation(string conversationName)
    {
        // The conversation starts before the panel opens.
        DialogueManager.StartConversation(conversationName);
        OpenPanel();
    }

    public void OpenPanel()
    {
        try
        {
            if (!isOn)
            {
                grainEffect.ShowGrainEffect();
                animator.SetBool("isOn", true);
                continueDialoguePanel.HideContinueDialoguePanel();
                cityHubPanel.CloseCityHubPanel();
                countryHubPanel.CloseCountryHubPanel();
                cityInformationPanel.CloseCityInformationPanel();
                countryInformationPanel.CloseCountryInformationPanel();
                reportPanel.CloseReportPanel();
                countryReportPanel.CloseCountryReportPanel();
                politicalConnectionsPanel.ClosePoliticalConnectionsPanel();
                overviewPanel.CloseOverviewPanel();
                tokenManager.DisableAllIndicators();
                // Conversants on screen remain, but none is shown as active when the panel opens.
                conversantsPanel.ResetConversants();
                isOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ClosePanel()
    {
        try
        {
            if (isOn)
            {
                grainEffect.HideGrainEffect();
                animator.SetBool("isOn", false);
                continueDialoguePanel.ShowContinueDialoguePanel();
                // The camera zoom-out and re-enabling of zoom wait 0.4 seconds in a coroutine,
                // while the indicators come back at once.
                StartCoroutine(WaitAndZoomOut());
                tokenManager.EnableAllIndicators();
                isOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    private IEnumerator WaitAndZoomOut()
    {
        yield return new WaitForSeconds(0.4f);
        cameraController.ZoomOut();
        cameraController.enableZoom = true;
    }
}
