/*
 * Reads keyboard and mouse each frame to drive the map and its panels. Escape toggles the in-game
 * menu unless a scene is loading or the codex search bar has focus, in which case it only drops
 * that focus. Letter hotkeys press the matching HUD buttons once turn UI is active, and Space
 * presses whichever continue button is showing; all are blocked while the notepad, search bar or
 * debug console takes typing. A physics ray from the mouse then drives hover and clicks on city
 * and country tokens, and a click on empty map closes panels and zooms out, all gated by
 * CanGetInput. Clicking a token closes the other kind's panels, resets every token's animation
 * flags, starts a zoom-in coroutine and opens that token's hub.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;
using DG.Tweening.Plugins;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Kept as a field so OnMouseDownOnCity and OnMouseDownOnCountry read the collider from the
    /// same frame's ray.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Filled by EventSystem.RaycastAll only when the map ray hits; a non-empty list means UI lies
    /// under the pointer.
    /// </summary>
    public List<RaycastResult> raycastResults = new List<RaycastResult>();

    public TokenManager tokenManager;
    public CityHubPanel cityHubPanel;
    public CountryHubPanel countryHubPanel;
    public ReportPanel reportPanel;
    public CountryReportPanel countryReportPanel;
    public NewsPanel newsPanel;
    public BillPanel billPanel;
    public DecisionPanel decisionPanel;
    public GameObject customizationPanelContainer;
    public GameObject cityInformationPanel;
    public GameObject cityInformationContainer;
    public GameObject countryInformationPanel;
    public GameObject countryInformationContainer;
    public GameObject promisesPanelContainer;
    public GameObject overviewPanelContainer;
    public GameObject inGameMenuContainer;
    public IngameMenu inGameMenu;
    public GameObject budgetPanelContainer;
    public GameObject politicalConnectionsPanelContainer;
    public GameObject reformistConstitutionalChangesPanel;
    public GameObject dictatorConstitutionalChangesPanel;
    public GameObject autocratEmergencyActPanel;
    public PresidentialPowersPanel presidentialPowersPanel;
    public PrivatisationNationalisationPanel privatisationNationalisationPanel;
    public NotepadPanel notepadPanel;
    public SceneLoader sceneLoader;

    public GameObject rightPanel;

    public ContinueDialoguePanel continueDialoguePanel;
    public ContinueBillPanel continueBillPanel;
    public ContinueDecisionPanel continueDecisionPanel;
    public DebugConsolePanel debugConsolePanel;
    public TooltipManager tooltipManager;
    public SoundEffectManager soundEffectManager;

    public OnTurnStart onTurnStart;

    //main hotkeys
    public Button journalButton; //j
    public Button newsButton; //n
    public Button codexButton; //c
    public Button overviewButton; //o
    public Button connectionsButton;  //p

    public Camera mainCamera;
    public CameraController cameraController;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //if not typing to codex searchbar
            if (!sceneLoader.isLoading && EventSystem.current.currentSelectedGameObject?.name != "CodexSearchBar")
            {
                if (!inGameMenu.isInGameMenuOn)
                {
                    inGameMenu.OpenInGameMenu();
                }
                else
                {
                    inGameMenu.CloseInGameMenu();
                }
            }
            else
            {
                // Escape while typing in the search bar clears focus instead of opening the menu,
                // which frees the hotkeys below; during loading with no search focus Escape does
                // nothing.
                if (EventSystem.current.currentSelectedGameObject?.name == "CodexSearchBar")
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }


        if (!notepadPanel.isNotepadTextFocused) //if its focused, cannot do keyboard shortcuts
        {
            if (EventSystem.current.currentSelectedGameObject?.name != "CodexSearchBar" && !debugConsolePanel.isDebugConsolePanelOn) //cannot do this stuff if they're typing into codex searchbar or debug console
            {
                if (Input.GetKeyDown(KeyCode.J))
                {
                    // Hotkeys only work once the turn's UI is activated; before that the key press
                    // is ignored.
                    if (onTurnStart.isUiActivated)
                    {
                        journalButton.onClick.Invoke();
                    }
                }


                if (Input.GetKeyDown(KeyCode.N))
                {
                    if (onTurnStart.isUiActivated)
                    {
                        newsButton.onClick.Invoke();
                    }
                }

                if (Input.GetKeyDown(KeyCode.C))
                {
                    if (onTurnStart.isUiActivated)
                    {
                        codexButton.onClick.Invoke();
                    }
                }

                if (Input.GetKeyDown(KeyCode.O))
                {
                    if (onTurnStart.isUiActivated)
                    {
                        overviewButton.onClick.Invoke();
                    }
                }

                if (Input.GetKeyDown(KeyCode.P))
                {
                    if (onTurnStart.isUiActivated)
                    {
                        connectionsButton.onClick.Invoke();
                    }
                }


                // The three checks are independent, so if more than one continue panel is showing,
                // each of their buttons is pressed in the same frame.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (continueDialoguePanel.isContinueDialoguePanelOn)
                    {
                        continueDialoguePanel.button.onClick.Invoke();
                    }
                    if (continueBillPanel.isContinueBillPanelOn)
                    {
                        continueBillPanel.button.onClick.Invoke();
                    }
                    if (continueDecisionPanel.isContinueDecisionPanelOn)
                    {
                        continueDecisionPanel.button.onClick.Invoke();
                    }
                }
            }
        }


        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        // When the ray hits no collider nothing below runs, so hover flags are not cleared and
        // empty-map clicks are not handled that frame.
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit))
        {
            pointerEventData.position = Input.mousePosition;
            EventSystem.current.RaycastAll(pointerEventData, raycastResults);


            // Input when a city token is clicked
            if (CanGetInput())
            {
                if (hit.collider.tag == "Token")
                {
                    // Hover only shows when no UI element lies under the pointer; it is cleared
                    // when the pointer reaches a collider that is not a token.
                    if (raycastResults.Count == 0)
                    {
                        hit.collider.transform.GetComponent<Animator>().SetBool("isHoveringOver", true);
                    }


                    if (Input.GetMouseButtonDown(0))
                    {
                        // Both the global isUIOn flag and the EventSystem's own pointer test must
                        // say the pointer is free.
                        if (!GameManager.instance.isUIOn && !EventSystem.current.IsPointerOverGameObject()) //on click
                        {
                            //if no pop ups and no cursor input are on, do click stuff
                            OnMouseDownOnCity();
                        }
                    }
                }


                // Input when a country token is clicked
                else if (hit.collider.tag == "CountryToken")
                {
                    if (raycastResults.Count == 0)
                    {
                        hit.collider.transform.GetComponent<Animator>().SetBool("isHoveringOver", true);
                    }


                    if (Input.GetMouseButtonDown(0))
                    {
                        if (!GameManager.instance.isUIOn && !EventSystem.current.IsPointerOverGameObject()) //on click
                        {
                            //if no pop ups and no cursor input are on, do click stuff
                            OnMouseDownOnCountry();
                        }
                    }
                }
                else
                {
                    //this only happens when the cursor is not targeting a specific token
                    tokenManager.SetAllTokenAnimationBoolToValue("isHoveringOver", false);
                    if (Input.GetMouseButtonDown(0))
                    {
                        // Only a click on bare map closes every hub, information and report panel,
                        // deselects tokens, restores indicators and zooms out.
                        if (raycastResults.Count == 0) //if raycast is 0, meaning this is not overlapping ui
                        {
                            cityHubPanel.CloseCityHubPanel();
                            countryHubPanel.CloseCountryHubPanel();
                            reportPanel.CloseReportPanel();
                            countryReportPanel.CloseCountryReportPanel();
                            cityInformationPanel.GetComponent<CityInformationPanel>().CloseCityInformationPanel();
                            countryInformationPanel.GetComponent<CountryInformationPanel>().CloseCountryInformationPanel();
                            tokenManager.SetAllTokenAnimationBoolToValue("isSelected", false);
                            tokenManager.EnableAllIndicators();
                            cameraController.ZoomOut();
                        }
                    }
                }
            }
        }
    }


    void OnMouseDownOnCity()
    {
        try
        {
            // Closing the country panels first keeps only one hub kind open; clearing every
            // token's flags before setting this one leaves just the clicked token selected.
            CloseAllCountryPanels();

            tokenManager.EnableAllIndicators();
            tokenManager.SetAllTokenAnimationBoolToValue("isSelected", false);
            tokenManager.SetAllTokenAnimationBoolToValue("isHoveringOver", false);
            StartCoroutine(ZoomInThenWaitForZoomingToFinishAndPreventZoom());

            cityHubPanel.OpenCityHubPanel(hit.collider.gameObject);
            // City tokens need a Token component and an Animator; if one is missing, the exception
            // is caught and logged and the remaining steps are skipped.
            hit.collider.GetComponent<Token>().DisableIndicators();
            hit.collider.transform.GetComponent<Animator>().SetBool("isSelected", true);
            soundEffectManager.PlaySoundEffect("MapClick");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    void OnMouseDownOnCountry()
    {
        try
        {
            CloseAllCityPanels();

            tokenManager.EnableAllIndicators();
            tokenManager.SetAllTokenAnimationBoolToValue("isSelected", false);
            tokenManager.SetAllTokenAnimationBoolToValue("isHoveringOver", false);
            StartCoroutine(ZoomInThenWaitForZoomingToFinishAndPreventZoom());

            countryHubPanel.OpenCountryHubPanel(hit.collider.gameObject);
            // Country tokens need a CountryToken component, whereas city tokens use Token.
            hit.collider.GetComponent<CountryToken>().DisableIndicators();
            hit.collider.transform.GetComponent<Animator>().SetBool("isSelected", true);
            soundEffectManager.PlaySoundEffect("MapClick");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    IEnumerator ZoomInThenWaitForZoomingToFinishAndPreventZoom()
    {
        cameraController.ZoomIn();


        // Zoom input is disabled only once zoom exactly equals tokenZoomMin and the camera reports
        // it is on target; until then the user can still zoom, and nothing in this class sets
        // enableZoom back to true.
        yield return new WaitUntil(() => cameraController.zoom == cameraController.tokenZoomMin && cameraController.isCameraOnTarget);
        cameraController.enableZoom = false;
    }

    public bool CanGetInput()
    {
        // During a conversation, map input is allowed only while the continue-dialogue panel is
        // showing.
        if (!DialogueManager.IsConversationActive || (DialogueManager.IsConversationActive && continueDialoguePanel.isContinueDialoguePanelOn))
        {
            // Every listed container must be inactive and every panel flag false; a new panel that
            // should block map clicks has to be added to this list.
            if (EventSystem.current.currentSelectedGameObject?.name != "CodexSearchBar"
                && !cityInformationContainer.activeSelf
                && !countryInformationContainer.activeSelf
                && !reportPanel.isReportPanelOn
                && !countryReportPanel.isCountryReportPanelOn
                && !promisesPanelContainer.activeSelf
                && !overviewPanelContainer.activeSelf
                && !inGameMenuContainer.activeSelf
                && !budgetPanelContainer.activeSelf
                && !politicalConnectionsPanelContainer.activeSelf
                && !reformistConstitutionalChangesPanel.activeSelf
                && !dictatorConstitutionalChangesPanel.activeSelf
                && !autocratEmergencyActPanel.activeSelf
                && !newsPanel.isNewsPanelOn
                && !billPanel.isBillPanelOn
                && !decisionPanel.isDecisionPanelOn
                && !presidentialPowersPanel.isPresidentialPowersPanelOn
                && !privatisationNationalisationPanel.isPrivatisationNationalisationPanelOn
                && !debugConsolePanel.isDebugConsolePanelOn
                && !customizationPanelContainer.activeSelf) //not must be false
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Starts a pop up for tooltip
    /// </summary>
    /// <param name="text"></param>
    public void ShowTooltipOnHover(string text)
    {
        // Forwards to TooltipManager so UI event handlers can reach tooltips through this
        // component.
        tooltipManager.ShowTooltipOnHover(text);
    }

    /// <summary>
    /// This is for specific scenarios only, where the tooltip has pretty short text, but shows up as a large block.
    /// </summary>
    /// <param name="text"></param>
    public void ShowTooltipOnHoverWithPreferredWidth(string text)
    {
        tooltipManager.ShowTooltipOnHoverWithPreferredWidth(text);
    }

    public void HideTooltipOnExit()
    {
        tooltipManager.HideTooltipOnExit();
    }

    public void CloseAllCityPanels()
    {
        try
        {
            // If one close call throws, the remaining panels stay open; the error is logged and
            // not passed to the caller.
            cityHubPanel.CloseCityHubPanel();
            cityInformationPanel.GetComponent<CityInformationPanel>().CloseCityInformationPanel();
            reportPanel.CloseReportPanel();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void CloseAllCountryPanels()
    {
        try
        {
            countryHubPanel.CloseCountryHubPanel();
            countryInformationPanel.GetComponent<CountryInformationPanel>().CloseCountryInformationPanel();
            countryReportPanel.CloseCountryReportPanel();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
