/*
 * Drives the political overview screen: it opens and closes the panel through its Animator,
 * switches between four category sub-panels, and applies condition-driven portrait and seat
 * changes. Each CharacterUpdate or SeatUpdate entry names a Dialogue System Lua variable, and once
 * that variable reads true the entry's sprites, texts, counts and codex links are written into the
 * UI. CheckForPanelUpdates also announces each entry the first time it applies, through the
 * notification panel, the pulse object and the matching tab's icon, while InitializePanelVariables
 * applies the same changes silently. The isUserNotified flag on each entry is the state the two
 * methods share, and OnTabChange clears a tab's icon once that tab is chosen.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PoliticalConnectionsPanel : MonoBehaviour
{
    /// <summary>
    /// Guards opening and closing so each acts only on a change of state;
    /// OpenPoliticalConnectionsPanel sets it true and ClosePoliticalConnectionsPanel sets it false.
    /// </summary>
    public bool isPoliticalConnectionsPanelOn;
    public RightPanel rightPanel;
    public CodexMain codexMain;
    public CodexPanel codexPanel;
    public NotificationPanel notificationPanel;
    public VariableManager variableManager;
    public SceneLoader sceneLoader;
    public GameObject politicalConnectionsPanelContainer;
    /// <summary>
    /// Object that ShowNotificationPulse activates and pulses whenever an update is first
    /// announced.
    /// </summary>
    public GameObject notificationPanelNotificationPulse;
    public OverviewPanel overviewPanel;
    public GameObject overviewPanelContainer;
    /// <summary>
    /// OnTabChange treats the group's first active toggle as the selected tab; each tab toggle is
    /// expected to have children named ClickedLabel, Label and NotificationIcon.
    /// </summary>
    public ToggleGroup tabs;
    public GameObject cabinetPanelToggle;
    public GameObject factionsPanelToggle;
    public GameObject legislativePanelToggle;
    public GameObject judiciaryPanelToggle;
    /// <summary>
    /// Per-tab icons that CheckForPanelUpdates lights for a category whose panel is hidden, and
    /// that OnTabChange hides again.
    /// </summary>
    public GameObject cabinetPanelToggleNotificationIcon;
    public GameObject factionsPanelToggleNotificationIcon;
    public GameObject legislativePanelToggleNotificationIcon;
    public GameObject judiciaryPanelToggleNotificationIcon;
    /// <summary>
    /// The four category panels. The Open*Panel methods leave exactly one of them active, and their
    /// activeSelf decides whether a tab icon is lit.
    /// </summary>
    public GameObject cabinetPanel;
    public GameObject factionsPanel;
    public GameObject legislativePanel;
    public GameObject judiciaryPanel;
    public GameObject tabsPanel;
    /// <summary>
    /// Entries set up in the inspector and checked in list order by both update methods; an entry
    /// with an empty conditionVariable is never applied.
    /// </summary>
    public List<CharacterUpdate> characterUpdates;
    public List<SeatUpdate> seatUpdates;

    /// <summary>
    /// Fetched in Start; its Open and Close triggers drive the panel's show and hide animations.
    /// </summary>
    Animator animator;
    public CameraController cameraController;
    public TokenManager tokenManager;



    private void Start()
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
    /// Applies every met entry's visuals without any notification and marks the entry as notified,
    /// so a later CheckForPanelUpdates call re-applies it but does not announce it. Unlike
    /// CheckForPanelUpdates it has no try block, so an exception here reaches the caller.
    /// </summary>
    public void InitializePanelVariables()
    {
        foreach (var characterUpdate in characterUpdates)
        {
            // Entries with no condition variable are skipped outright rather than treated as met.
            if (!string.IsNullOrEmpty(characterUpdate.conditionVariable))
            {
                if (DialogueLua.GetVariable(characterUpdate.conditionVariable).AsBool)
                {
                    if (characterUpdate.imageToUpdate != null)
                    {
                        characterUpdate.imageToUpdate.sprite = characterUpdate.updatedSprite;
                    }
                    // The secondary image is shown only when a secondary sprite is configured;
                    // with none it is hidden, so a condition can also remove a second portrait.
                    if (characterUpdate.secondaryImageToUpdate != null)
                    {
                        if (characterUpdate.secondaryUpdatedSprite != null)
                        {
                            characterUpdate.secondaryImageToUpdate.gameObject.SetActive(true);
                            characterUpdate.secondaryImageToUpdate.sprite = characterUpdate.secondaryUpdatedSprite;
                        }
                        else
                        {
                            characterUpdate.secondaryImageToUpdate.gameObject.SetActive(false);
                        }
                    }
                    if (characterUpdate.titleToUpdate != null)
                    {
                        characterUpdate.titleToUpdate.text = characterUpdate.updatedTitle;
                    }
                    if (characterUpdate.subtitleToUpdate != null)
                    {
                        characterUpdate.subtitleToUpdate.text = characterUpdate.updatedSubtitle;
                    }
                    if (characterUpdate.portraitButton != null)
                    {
                        // Repoints the portrait's click target so PortraitButton.OnClick opens the
                        // matching codex entry.
                        characterUpdate.portraitButton.codexEntryName = characterUpdate.codexEntryName;
                    }
                    if (characterUpdate.secondaryPortraitButton != null)
                    {
                        characterUpdate.secondaryPortraitButton.codexEntryName = characterUpdate.secondaryCodexEntryName;
                    }
                    characterUpdate.isUserNotified = true;
                }
            }
        }

        foreach (var seatUpdate in seatUpdates)
        {
            if (!string.IsNullOrEmpty(seatUpdate.conditionVariable))
            {
                if (DialogueLua.GetVariable(seatUpdate.conditionVariable).AsBool)
                {
                    if (seatUpdate.imageToUpdate != null)
                    {
                        seatUpdate.imageToUpdate.sprite = seatUpdate.updatedSprite;
                    }
                    // Each of the four count fields is written only when its text object is
                    // assigned; the counts are copied as strings, with no parsing.
                    if (seatUpdate.countToUpdate1Object != null)
                    {
                        seatUpdate.countToUpdate1Object.text = seatUpdate.countToUpdate1;
                    }
                    if (seatUpdate.countToUpdate2Object != null)
                    {
                        seatUpdate.countToUpdate2Object.text = seatUpdate.countToUpdate2;
                    }
                    if (seatUpdate.countToUpdate3Object != null)
                    {
                        seatUpdate.countToUpdate3Object.text = seatUpdate.countToUpdate3;
                    }
                    if (seatUpdate.countToUpdate4Object != null)
                    {
                        seatUpdate.countToUpdate4Object.text = seatUpdate.countToUpdate4;
                    }
                    seatUpdate.isUserNotified = true;
                }
            }
        }
    }

    /// <summary>
    /// Re-applies every met entry on each call, which is harmless because the writes are the same
    /// each time, and announces an entry only while its isUserNotified is false. For example, if a
    /// factions entry's variable turns true while the cabinet panel is shown, the player gets the
    /// Updated notification, the pulse and the factions tab icon; if the factions panel itself is
    /// shown, the notification and pulse still appear but no icon is lit.
    /// </summary>
    public void CheckForPanelUpdates()
    {
        try
        {
            foreach (var characterUpdate in characterUpdates)
            {
                if (!string.IsNullOrEmpty(characterUpdate.conditionVariable))
                {
                    if (DialogueLua.GetVariable(characterUpdate.conditionVariable).AsBool)
                    {
                        if (characterUpdate.imageToUpdate != null)
                        {
                            characterUpdate.imageToUpdate.sprite = characterUpdate.updatedSprite;
                        }
                        if (characterUpdate.secondaryImageToUpdate != null)
                        {
                            if (characterUpdate.secondaryUpdatedSprite != null)
                            {
                                characterUpdate.secondaryImageToUpdate.gameObject.SetActive(true);
                                characterUpdate.secondaryImageToUpdate.sprite = characterUpdate.secondaryUpdatedSprite;
                            }
                            else
                            {
                                characterUpdate.secondaryImageToUpdate.gameObject.SetActive(false);
                            }
                        }
                        if (characterUpdate.titleToUpdate != null)
                        {
                            characterUpdate.titleToUpdate.text = characterUpdate.updatedTitle;
                        }
                        if (characterUpdate.subtitleToUpdate != null)
                        {
                            characterUpdate.subtitleToUpdate.text = characterUpdate.updatedSubtitle;
                        }
                        if (characterUpdate.portraitButton != null)
                        {
                            characterUpdate.portraitButton.codexEntryName = characterUpdate.codexEntryName;
                        }
                        if (characterUpdate.secondaryPortraitButton != null)
                        {
                            characterUpdate.secondaryPortraitButton.codexEntryName = characterUpdate.secondaryCodexEntryName;
                        }
                        // Each newly met entry raises its own notification and pulse, so two
                        // entries meeting their conditions in one call produce two notifications.
                        if (!characterUpdate.isUserNotified)
                        {
                            notificationPanel.ShowNotification("Political Overview", "Updated");
                            ShowNotificationPulse();
                            // The tab icon is lit only when that category's panel is inactive; a
                            // visible panel gets no icon.
                            switch (characterUpdate.politicalConnectionsCategory)
                            {
                                case PoliticalConnectionsCategory.CabinetPanel:
                                    if (!cabinetPanel.activeSelf)
                                    {
                                        cabinetPanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                                case PoliticalConnectionsCategory.FactionsPanel:
                                    if (!factionsPanel.activeSelf)
                                    {
                                        factionsPanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                                case PoliticalConnectionsCategory.LegislativePanel:
                                    if (!legislativePanel.activeSelf)
                                    {
                                        legislativePanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                                case PoliticalConnectionsCategory.JudiciaryPanel:
                                    if (!judiciaryPanel.activeSelf)
                                    {
                                        judiciaryPanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                            }
                            // Set after the announcement, so later calls only re-apply the entry's
                            // visuals.
                            characterUpdate.isUserNotified = true;
                        }
                    }
                }
            }

            foreach (var seatUpdate in seatUpdates)
            {
                if (!string.IsNullOrEmpty(seatUpdate.conditionVariable))
                {
                    if (DialogueLua.GetVariable(seatUpdate.conditionVariable).AsBool)
                    {
                        if (seatUpdate.imageToUpdate != null)
                        {
                            seatUpdate.imageToUpdate.sprite = seatUpdate.updatedSprite;
                        }
                        if (seatUpdate.countToUpdate1Object != null)
                        {
                            seatUpdate.countToUpdate1Object.text = seatUpdate.countToUpdate1;
                        }
                        if (seatUpdate.countToUpdate2Object != null)
                        {
                            seatUpdate.countToUpdate2Object.text = seatUpdate.countToUpdate2;
                        }
                        if (seatUpdate.countToUpdate3Object != null)
                        {
                            seatUpdate.countToUpdate3Object.text = seatUpdate.countToUpdate3;
                        }
                        if (seatUpdate.countToUpdate4Object != null)
                        {
                            seatUpdate.countToUpdate4Object.text = seatUpdate.countToUpdate4;
                        }
                        if (!seatUpdate.isUserNotified)
                        {
                            notificationPanel.ShowNotification("Political Overview", "Updated");
                            ShowNotificationPulse();
                            switch (seatUpdate.politicalConnectionsCategory)
                            {
                                case PoliticalConnectionsCategory.CabinetPanel:
                                    if (!cabinetPanel.activeSelf)
                                    {
                                        cabinetPanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                                case PoliticalConnectionsCategory.FactionsPanel:
                                    if (!factionsPanel.activeSelf)
                                    {
                                        factionsPanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                                case PoliticalConnectionsCategory.LegislativePanel:
                                    if (!legislativePanel.activeSelf)
                                    {
                                        legislativePanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                                case PoliticalConnectionsCategory.JudiciaryPanel:
                                    if (!judiciaryPanel.activeSelf)
                                    {
                                        judiciaryPanelToggleNotificationIcon.SetActive(true);
                                    }
                                    break;
                            }
                            seatUpdate.isUserNotified = true;
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // A failure on any entry, for example an unassigned tab icon, ends both loops for this
            // call and is only logged; entries after it wait for the next call.
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Closes the overview panel first if its container is shown, so the two panels are not open
    /// together, then plays the Open trigger, zooms the camera out, resets token animations and
    /// hides token indicators.
    /// </summary>
    public void OpenPoliticalConnectionsPanel()
    {
        try
        {
            if (!isPoliticalConnectionsPanelOn)
            {
                if (overviewPanelContainer.activeSelf)
                {
                    overviewPanel.CloseOverviewPanel();
                }
                animator.SetTrigger("Open");

                cameraController.ZoomOut();
                tokenManager.ResetAllTokenAnimations();
                tokenManager.DisableAllIndicators();

                isPoliticalConnectionsPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Reverses only the indicator part of opening: indicators are re-enabled, while the camera
    /// zoom and token animations are left as they are.
    /// </summary>
    public void ClosePoliticalConnectionsPanel()
    {
        try
        {
            if (isPoliticalConnectionsPanelOn)
            {
                animator.SetTrigger("Close");

                tokenManager.EnableAllIndicators();

                isPoliticalConnectionsPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }



    /// <summary>
    /// Each of these four methods shows one category panel and hides the other three; unlike
    /// OnTabChange they do not touch the tab labels or icons.
    /// </summary>
    public void OpenCabinetPanel()
    {
        try
        {
            cabinetPanel.SetActive(true);
            factionsPanel.SetActive(false);
            legislativePanel.SetActive(false);
            judiciaryPanel.SetActive(false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OpenFactionsPanel()
    {
        try
        {
            cabinetPanel.SetActive(false);
            factionsPanel.SetActive(true);
            legislativePanel.SetActive(false);
            judiciaryPanel.SetActive(false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OpenLegislativePanel()
    {
        try
        {
            cabinetPanel.SetActive(false);
            factionsPanel.SetActive(false);
            legislativePanel.SetActive(true);
            judiciaryPanel.SetActive(false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OpenJudiciaryPanel()
    {
        try
        {
            cabinetPanel.SetActive(false);
            factionsPanel.SetActive(false);
            legislativePanel.SetActive(false);
            judiciaryPanel.SetActive(true);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }



    public void ShowNotificationPulse()
    {
        try
        {
            // Activated before the trigger is set so the object's Animator is running when it
            // receives Pulsate.
            notificationPanelNotificationPulse.SetActive(true);
            notificationPanelNotificationPulse.GetComponent<Animator>().SetTrigger("Pulsate");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Opens the codex panel through rightPanel only when it is not already active, then navigates
    /// to the named entry and marks the codex panel as on.
    /// </summary>
    public void GoToCodexEntry(string codexEntryName)
    {
        try
        {
            if (!rightPanel.isCodexPanelActive)
            {
                rightPanel.OpenCodexPanel();
            }

            codexMain.GoToCodexEntry(codexEntryName);
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = true;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Hides all four panels and shows panelToOpen, then resets every tab to its unclicked label
    /// before marking the group's first active toggle as clicked and hiding its NotificationIcon,
    /// which is how a lit tab icon is cleared.
    /// </summary>
    public void OnTabChange(GameObject panelToOpen)
    {
        try
        {
            cabinetPanel.SetActive(false);
            factionsPanel.SetActive(false);
            legislativePanel.SetActive(false);
            judiciaryPanel.SetActive(false);

            panelToOpen.SetActive(true);

            cabinetPanelToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
            cabinetPanelToggle.transform.Find("Label").gameObject.SetActive(true);
            factionsPanelToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
            factionsPanelToggle.transform.Find("Label").gameObject.SetActive(true);
            legislativePanelToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
            legislativePanelToggle.transform.Find("Label").gameObject.SetActive(true);
            judiciaryPanelToggle.transform.Find("ClickedLabel").gameObject.SetActive(false);
            judiciaryPanelToggle.transform.Find("Label").gameObject.SetActive(true);

            // If no toggle in the group is on, FirstOrDefault yields null and this line throws;
            // the catch logs it after the panels and labels have already been reset.
            tabs.ActiveToggles().FirstOrDefault().transform.Find("ClickedLabel").gameObject.SetActive(true);
            tabs.ActiveToggles().FirstOrDefault().transform.Find("Label").gameObject.SetActive(false);
            tabs.ActiveToggles().FirstOrDefault().transform.Find("NotificationIcon").gameObject.SetActive(false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}

/// <summary>
/// One condition-driven portrait change: the sprites, texts and codex names are the new values, the
/// Image, TextMeshProUGUI and PortraitButton references are the targets, and any unassigned target
/// is skipped.
/// </summary>
[Serializable]
public class CharacterUpdate
{
    public string conditionVariable;
    public Sprite updatedSprite;
    public Sprite secondaryUpdatedSprite;
    public string updatedTitle;
    public string updatedSubtitle;
    public string codexEntryName;
    public string secondaryCodexEntryName;
    public Image imageToUpdate;
    public Image secondaryImageToUpdate;
    public TextMeshProUGUI titleToUpdate;
    public TextMeshProUGUI subtitleToUpdate;
    public PortraitButton portraitButton;
    public PortraitButton secondaryPortraitButton;
    /// <summary>
    /// Serialized with the entry and set true by either update method once the condition is met;
    /// CheckForPanelUpdates announces the entry only while it is false.
    /// </summary>
    public bool isUserNotified;
    /// <summary>
    /// Chooses which tab icon CheckForPanelUpdates may light.
    /// </summary>
    public PoliticalConnectionsCategory politicalConnectionsCategory;
}

/// <summary>
/// Same pattern as CharacterUpdate, for a seat graphic with up to four count texts and no secondary
/// image or codex link.
/// </summary>
[Serializable]
public class SeatUpdate
{
    public string conditionVariable;
    public Sprite updatedSprite;
    public string countToUpdate1;
    public string countToUpdate2;
    public string countToUpdate3;
    public string countToUpdate4;
    public Image imageToUpdate;
    public TextMeshProUGUI countToUpdate1Object;
    public TextMeshProUGUI countToUpdate2Object;
    public TextMeshProUGUI countToUpdate3Object;
    public TextMeshProUGUI countToUpdate4Object;
    public bool isUserNotified;
    public PoliticalConnectionsCategory politicalConnectionsCategory;
}
