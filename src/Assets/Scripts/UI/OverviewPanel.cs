using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Keeps the six category panels in step with the Dialogue System variables named by each policy
/// and situation. It saves their isEnabled and isUserNotified flags through the VariableManager.
/// Items are routed by their category string, and a category that matches no case puts the item on
/// no panel.
/// </summary>
public class OverviewPanel : MonoBehaviour
{
    //This bool returns true if the panel is on screen.
    public bool isOverviewPanelOn;

    //This contains all tabs of categories of policies and situations.
    public ToggleGroup tabs;

    //This contains all of the category detail panels.
    public List<GameObject> panels;

    //This contains all of the category toggles.
    public List<GameObject> toggles;

    //This contains all of the notification icons for the toggles.
    public List<GameObject> notificationIcons;

    //These are the category panels that contain their own policies and situations.
    public OverviewCategoryPanel lawPanel, economyPanel, militaryPanel, welfarePanel, orderPanel, diplomacyPanel;

    //This is the manager object that stores all current policies and situations data.
    public VariableManager variableManager;

    //This is the panel that shows update notifications.
    public NotificationPanel notificationPanel;

    //This contains all of the policies that are currently stored in the pool.
    public List<Policy> allPolicies = new List<Policy>();

    //This contains all of the situations that are currently stored in the pool.
    public List<Situation> allSituations = new List<Situation>();

    //This is the notification pulse object that appears when a new notification is received.
    public GameObject overviewPanelNotificationPulse;

    //This is the political connections panel object.
    public PoliticalConnectionsPanel politicalConnectionsPanel;
    /// <summary>
    /// OpenOverviewPanel closes the political connections panel only when this container is active.
    /// </summary>
    public GameObject politicalConnectionsPanelContainer;
    /// <summary>
    /// Assigned only in InitializeOverviewPanel, so OpenOverviewPanel and CloseOverviewPanel need
    /// that method to have run first. Before then SetTrigger throws, the exception is logged, and
    /// isOverviewPanelOn keeps its value.
    /// </summary>
    private Animator animator;

    //These change the severity colors on the policy text and pins.
    public Color32 highSeveritySituationColor, mediumSeveritySituationColor, lowSeveritySituationColor;

    //Declares the game object of the camera controller.
    public CameraController cameraController;

    //Declares the game object of the token manager scripts to be used.
    public TokenManager tokenManager;
    #region Instantiation
    
    /// <summary>
    /// If a load throws, the list keeps its earlier value, which is empty at start. Situations are
    /// not loaded at all when the policy load fails.
    /// </summary>
    void Start()
    {
      try
      {
       //Load all of the stored policies and situations from the variable manager.
        allPolicies = variableManager.LoadPolicies();
        allSituations = variableManager.LoadSituations();
      }
      catch(System.Exception e)
      {
        Log.Error(e.StackTrace);
      }
    }

    //Initialize Overview Panel.
    public void InitializeOverviewPanel()
    {
        //Check if there are any policies and/or situations to display.
        foreach(Policy policy in allPolicies)
        {
            //Check if the assigned variable needed to proc the policy is true.
            if(!string.IsNullOrEmpty(policy.conditionVariable))
            {
                // An item is shown here only when its condition variable reads true; items with no
                // variable, or a false one, fall through and are disabled. This method has no
                // try/catch of its own, so an exception here reaches the caller.
                if(DialogueLua.GetVariable(policy.conditionVariable).AsBool)
                {
                    policy.isEnabled = true;
                    // Set before AddPolicy so items restored at start never raise a notification,
                    // pulse or tab icon.
                    policy.isUserNotified = true;
                    AddPolicy(policy);
                    // Skips the disabling below, so only the policies shown here stay enabled.
                    continue;
                }
            }

            //If the policy is not true and the policy is active then disable it.
            policy.isEnabled = false;
        }

        // Same rules as the policy loop above.
        foreach(Situation situation in allSituations)
        {
            //Check if the assigned variable needed to proc the situation is true.
            if (!string.IsNullOrEmpty(situation.conditionVariable))
            {
                if (DialogueLua.GetVariable(situation.conditionVariable).AsBool)
                {
                    situation.isEnabled = true;
                    // As with policies, marked notified first so restoring raises no notification.
                    situation.isUserNotified = true;
                    AddSituation(situation);
                    continue;
                }
            }

            //If the situation is not true and the situation is active then disable it.
            situation.isEnabled = false;
        }

        //Sort all of the panel situations based on severity priority (i.e. High first).
        SortAllPanelSituations();

        //Save the policies and situations that are currently found in the pool to the variablemanager object.
        variableManager.SavePolicies(allPolicies);
        // Saved after both passes so the stored flags match what the panels now show.
        variableManager.SaveSituations(allSituations);

        //Get the animator component from this game object.
        animator = GetComponent<Animator>();

        //Open Law Category Policies and Situations.
        if(panels.Count > 0)
        {
            // Only panels[0] is preselected: its last policy is clicked, or its last situation
            // when it has no policies. Nothing is clicked when both lists are empty.
            if (panels[0].GetComponent<OverviewCategoryPanel>().instantiatedPanelPolicies.Count > 0)
            {
                panels[0].GetComponent<OverviewCategoryPanel>().instantiatedPanelPolicies.Last().GetComponent<TemplateOverviewItem>().OnClick();
                return;
            }
            else if (panels[0].GetComponent<OverviewCategoryPanel>().instantiatedPanelSituations.Count > 0)
            {
                panels[0].GetComponent<OverviewCategoryPanel>().instantiatedPanelSituations.Last().GetComponent<TemplateOverviewItem>().OnClick();
            }
        }
    }

    //Method that checks if there are any policies or situations that are active and displays their overview text. Also re-checks for updates and removes the corresponding ones as well.
    public void CheckForPoliciesAndSituations()
    {
        try
        {
            // While the game is running in the background check the corresponding variables to see if any policies and/or situations have been setup and call them into the game.
            StartCoroutine(WaitAndCheckForPolicies());
            StartCoroutine(WaitAndCheckForSituations());

            //Sort all of the panel situations based on severity priority (i.e. High first).
            SortAllPanelSituations();

            //Save the policies and situations that are currently found in the pool to the variablemanager object.
            variableManager.SavePolicies(allPolicies);
            variableManager.SaveSituations(allSituations);
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Each add or remove waits one frame, so a batch of changes is applied one per frame.
    /// Unchanged items, and items without a condition variable, are passed over without waiting.
    /// </summary>
    private IEnumerator WaitAndCheckForPolicies()
    {
        //Check if there are any policies.
        foreach(Policy policy in allPolicies)
        {
            //If the policy is not active and there is a variable needed to proc it, then proc the policy.
            if (!policy.isEnabled && !string.IsNullOrEmpty(policy.conditionVariable))
            {
                if (DialogueLua.GetVariable(policy.conditionVariable).AsBool)
                {
                    // AddPolicy catches its own errors, so isEnabled becomes true even if the item
                    // could not be added. A policy never shown before still has isUserNotified
                    // false, so this add raises its notification.
                    AddPolicy(policy);
                    policy.isEnabled = true;
                    yield return null;
                }
            }
            //If the policy is active and there is a variable needed to proc it, check if it is not proc'd then remove the policy.
            else if(policy.isEnabled && !string.IsNullOrEmpty(policy.conditionVariable))
            {
                if (!DialogueLua.GetVariable(policy.conditionVariable).AsBool)
                {
                    // Removal leaves isUserNotified true, so a policy that comes back later is
                    // added without a new notification.
                    RemovePolicy(policy);
                    policy.isEnabled = false;
                    yield return null;
                }
            }
        }

        //Save the policies once all of them are checked.
        variableManager.SavePolicies(allPolicies);
    }

    /// <summary>
    /// Follows the same rules as WaitAndCheckForPolicies, for situations.
    /// </summary>
    private IEnumerator WaitAndCheckForSituations()
    {
        //Check if there are any situations.
        foreach (Situation situation in allSituations)
        {
            //If the situation is not active and there is a variable needed to proc it, then proc the situation.
            if (!situation.isEnabled && !string.IsNullOrEmpty(situation.conditionVariable))
            {
                if (DialogueLua.GetVariable(situation.conditionVariable).AsBool)
                {
                    AddSituation(situation);
                    situation.isEnabled = true;
                    yield return null;
                }
            }
            //If the situation is active and there is a variable needed to proc it, check if it is not proc'd then remove the situation.
            else if (situation.isEnabled && !string.IsNullOrEmpty(situation.conditionVariable))
            {
               if (!DialogueLua.GetVariable(situation.conditionVariable).AsBool)
                {
                    RemoveSituation(situation);
                    situation.isEnabled = false;
                    yield return null;
                }
            }
        }

        //Sort and save the situations once all of them are checked.
        SortAllPanelSituations();
        // Sorting again here covers situations added after the first yield, which the sort in
        // CheckForPoliciesAndSituations did not see.
        variableManager.SaveSituations(allSituations);
    }

    //Sort all of the panel situations based on severity priority (i.e. High first).
    private void SortAllPanelSituations()
    {
        // Uses the six panel fields directly. AddPolicy instead finds panels by GameObject name,
        // so each field must be the same object as its named entry in panels for removal and icons
        // to find what was added.
        lawPanel.SortInstantiatedSituations();
        economyPanel.SortInstantiatedSituations();
        militaryPanel.SortInstantiatedSituations();
        welfarePanel.SortInstantiatedSituations();
        orderPanel.SortInstantiatedSituations();
        diplomacyPanel.SortInstantiatedSituations();
    }
    #endregion
    #region Policy Panels

    //Add a policy to the overview panel.
    private void AddPolicy(Policy policy)
    {
        try
        {
            //Check the policy category.
            switch(policy.category)
            {
                case "Law":
                    // FirstOrDefault matches the exact GameObject name, e.g. "LawPanel".
                    OverviewCategoryPanel lawPanel = panels.FirstOrDefault(panel => panel.name == "LawPanel").GetComponent<OverviewCategoryPanel>();
                    lawPanel.panelPolicies.Add(policy);
                    lawPanel.InstantiatePolicy(policy);
                    break;

                case "Economy":
                    OverviewCategoryPanel economyPanel = panels.FirstOrDefault(panel => panel.name == "EconomyPanel").GetComponent<OverviewCategoryPanel>();
                    economyPanel.panelPolicies.Add(policy);
                    economyPanel.InstantiatePolicy(policy);
                    break;

                case "Military":
                    OverviewCategoryPanel militaryPanel = panels.FirstOrDefault(panel => panel.name == "MilitaryPanel").GetComponent<OverviewCategoryPanel>();
                    militaryPanel.panelPolicies.Add(policy);
                    militaryPanel.InstantiatePolicy(policy);
                    break;

                case "Welfare":
                    OverviewCategoryPanel welfarePanel = panels.FirstOrDefault(panel => panel.name == "WelfarePanel").GetComponent<OverviewCategoryPanel>();
                    welfarePanel.panelPolicies.Add(policy);
                    welfarePanel.InstantiatePolicy(policy);
                    break;

                case "Order":
                    OverviewCategoryPanel orderPanel = panels.FirstOrDefault(panel => panel.name == "OrderPanel").GetComponent<OverviewCategoryPanel>();
                    orderPanel.panelPolicies.Add(policy);
                    orderPanel.InstantiatePolicy(policy);
                    break;

                case "Diplomacy":
                    OverviewCategoryPanel diplomacyPanel = panels.FirstOrDefault(panel => panel.name == "DiplomacyPanel").GetComponent<OverviewCategoryPanel>();
                    diplomacyPanel.panelPolicies.Add(policy);
                    diplomacyPanel.InstantiatePolicy(policy);
                    break;
            }

            //If the policy is new, then show notification that a new policy has been added.
            if (!policy.isUserNotified)
            {
                // Runs only the first time a policy is added; isUserNotified stays true
                // afterwards, also across removal.
                notificationPanel.ShowNotification("Country Overview", "Updated");
                ShowNotificationPulse();
                ShowNotificationForPolicy(policy);
                policy.isUserNotified = true;
            }
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    
    //Remove a policy from the overview panel.
    private void RemovePolicy(Policy policy)
    {
        try
        {
            //Check the policy category.
            switch(policy.category)
            {
                case "Law":
                    lawPanel.panelPolicies.Remove(policy);
                    GameObject lawObject = lawPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    // DestroyImmediate takes the item out of the hierarchy at once instead of at
                    // the end of the frame. The list entry is then removed by reference.
                    DestroyImmediate(lawObject);
                    lawPanel.instantiatedPanelPolicies.Remove(lawObject);
                    break;

                case "Economy":
                    economyPanel.panelPolicies.Remove(policy);
                    GameObject economyObject = economyPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    DestroyImmediate(economyObject);
                    economyPanel.instantiatedPanelPolicies.Remove(economyObject);
                    break;

                case "Military":
                    militaryPanel.panelPolicies.Remove(policy);
                    GameObject militaryObject = militaryPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    DestroyImmediate(militaryObject);
                    militaryPanel.instantiatedPanelPolicies.Remove(militaryObject);
                    break;

                case "Welfare":
                    welfarePanel.panelPolicies.Remove(policy);
                    GameObject welfareObject = welfarePanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    DestroyImmediate(welfareObject);
                    welfarePanel.instantiatedPanelPolicies.Remove(welfareObject);
                    break;

                case "Order":
                    orderPanel.panelPolicies.Remove(policy);
                    GameObject orderObject = orderPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    DestroyImmediate(orderObject);
                    orderPanel.instantiatedPanelPolicies.Remove(orderObject);
                    break;

                case "Diplomacy":
                    diplomacyPanel.panelPolicies.Remove(policy);
                    GameObject diplomacyObject = diplomacyPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    DestroyImmediate(diplomacyObject);
                    diplomacyPanel.instantiatedPanelPolicies.Remove(diplomacyObject);
                    break;
            }

            notificationPanel.ShowNotification("Overview Panel", "Updated");
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    #endregion
    #region Situation Panels

    //Add a situation to the overview panel.
    private void AddSituation(Situation situation)
    {
        try
        {
            //Check the situation category.
            switch(situation.category)
            {
                case "Law":
                    lawPanel.panelSituations.Add(situation);
                    // Added to panelSituations first, because SortInstantiatedSituations finds
                    // each item's severity through that list.
                    InstantiateSituationBasedOnPanelAndSeverity(lawPanel, situation);
                    break;

                case "Economy":
                    economyPanel.panelSituations.Add(situation);
                    InstantiateSituationBasedOnPanelAndSeverity(economyPanel, situation);
                    break;

                case "Military":
                    militaryPanel.panelSituations.Add(situation);
                    InstantiateSituationBasedOnPanelAndSeverity(militaryPanel, situation);
                    break;

                case "Welfare":
                    welfarePanel.panelSituations.Add(situation);
                    InstantiateSituationBasedOnPanelAndSeverity(welfarePanel, situation);
                    break;

                case "Order":
                    orderPanel.panelSituations.Add(situation);
                    InstantiateSituationBasedOnPanelAndSeverity(orderPanel, situation);
                    break;

                case "Diplomacy":
                    diplomacyPanel.panelSituations.Add(situation);
                    InstantiateSituationBasedOnPanelAndSeverity(diplomacyPanel, situation);
                    break;
            }

            //If the situation is new, then show notification that a new situation has been added.
            if (!situation.isUserNotified)
            {
                notificationPanel.ShowNotification("Overview Panel", "Updated");
                ShowNotificationPulse();
                ShowNotificationForSituation(situation);
                situation.isUserNotified = true;
            }
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Remove a situation from the overview panel.
    private void RemoveSituation(Situation situation)
    {
        try
        {
            //Check the situation category.
            switch (situation.category)
            {
                case "Law":
                    lawPanel.panelSituations.Remove(situation);
                    GameObject lawObject = lawPanel.instantiatedPanelSituations.Find(ipp => ipp.name == situation.situationText);
                    DestroyImmediate(lawObject);
                    lawPanel.instantiatedPanelSituations.Remove(lawObject);
                    break;

                case "Economy":
                    economyPanel.panelSituations.Remove(situation);
                    GameObject economyObject = economyPanel.instantiatedPanelSituations.Find(ipp => ipp.name == situation.situationText);
                    DestroyImmediate(economyObject);
                    economyPanel.instantiatedPanelSituations.Remove(economyObject);
                    break;

                case "Military":
                    militaryPanel.panelSituations.Remove(situation);
                    GameObject militaryObject = militaryPanel.instantiatedPanelSituations.Find(ipp => ipp.name == situation.situationText);
                    DestroyImmediate(militaryObject);
                    militaryPanel.instantiatedPanelSituations.Remove(militaryObject);
                    break;

                case "Welfare":
                    welfarePanel.panelSituations.Remove(situation);
                    GameObject welfareObject = welfarePanel.instantiatedPanelSituations.Find(ipp => ipp.name == situation.situationText);
                    DestroyImmediate(welfareObject);
                    welfarePanel.instantiatedPanelSituations.Remove(welfareObject);
                    break;

                case "Order":
                    orderPanel.panelSituations.Remove(situation);
                    GameObject orderObject = orderPanel.instantiatedPanelSituations.Find(ipp => ipp.name == situation.situationText);
                    DestroyImmediate(orderObject);
                    orderPanel.instantiatedPanelSituations.Remove(orderObject);
                    break;

                case "Diplomacy":
                    diplomacyPanel.panelSituations.Remove(situation);
                    GameObject diplomacyObject = diplomacyPanel.instantiatedPanelSituations.Find(ipp => ipp.name == situation.situationText);
                    DestroyImmediate(diplomacyObject);
                    diplomacyPanel.instantiatedPanelSituations.Remove(diplomacyObject);
                    break;
            }

            notificationPanel.ShowNotification("Country Overview", "Updated");
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Instantiate Situation Based on Severity.
    private void InstantiateSituationBasedOnPanelAndSeverity(OverviewCategoryPanel panel, Situation situation)
    {
        try
        {
            //Check the situation severity.
            switch (situation.severity)
            { 
                // Severity strings are compared exactly, case included. A severity matching no
                // case leaves the situation in panelSituations with no item on screen. The sort
                // parses the same string with Enum.Parse, so these three values must also be
                // SituationSeverity member names.
                case "High":
                    panel.InstantiateSituation(situation, highSeveritySituationColor);
                    break;

                case "Medium":
                    panel.InstantiateSituation(situation, mediumSeveritySituationColor);
                    break;

                case "Low":
                    panel.InstantiateSituation(situation, lowSeveritySituationColor);
                    break;
            }
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    #endregion
    #region Tabs

    //Method that handles tab clicks by switching to the corresponding category one.
    public void OnTabChange(GameObject panelToOpen)
    {
        try
        {
            //Switch off all of the detail panels first.
            foreach (GameObject panel in panels)
            {
                // All detail panels are switched off so that only panelToOpen stays visible.
                panel.SetActive(false);
            }
            //Switch on the specific panel you intend to view.
            panelToOpen.SetActive(true);

            //Wait until all elements are initialized properly then reset back to the 1st situation automatically.
            StartCoroutine(WaitAndResetScrollRects());
            
            foreach (GameObject toggle in toggles)
            {
                // Transform.Find returns null for a missing child, so every toggle needs children
                // named "ClickedLabel" and "Label". Otherwise the exception is logged and the rest
                // of this method is skipped.
                var clickedLabel = toggle.transform.Find("ClickedLabel");
                clickedLabel.gameObject.SetActive(false);
                var mainLabel = toggle.transform.Find("Label");
                mainLabel.gameObject.SetActive(true);
            }

            // Reads the active toggle from the ToggleGroup, not from panelToOpen, so the clicked
            // toggle must already be on when this runs. With none on, FirstOrDefault gives null
            // and the sort and selection below are skipped.
            var activeClickedLabel = tabs.ActiveToggles().FirstOrDefault().transform.Find("ClickedLabel");
            activeClickedLabel.gameObject.SetActive(true);
            var activeMainLabel = tabs.ActiveToggles().FirstOrDefault().transform.Find("Label");
            activeMainLabel.gameObject.SetActive(false);
            var activeNotificationIcon = tabs.ActiveToggles().FirstOrDefault().transform.Find("NotificationIcon");
            // Viewing a tab clears its category notification icon; the icons on single items are
            // left as they are.
            activeNotificationIcon.gameObject.SetActive(false);

            //Re-sort Situations based on current severity.
            panelToOpen.GetComponent<OverviewCategoryPanel>().SortInstantiatedSituations();
            
            // Clicks the last policy, or the last situation when there are no policies. After the
            // sort just above, the last situation is the one with the smallest severity value.
            if (panelToOpen.GetComponent<OverviewCategoryPanel>().instantiatedPanelPolicies.Count > 0)
            {
                panelToOpen.GetComponent<OverviewCategoryPanel>().instantiatedPanelPolicies.Last().GetComponent<TemplateOverviewItem>().OnClick();
            }
            else if (panelToOpen.GetComponent<OverviewCategoryPanel>().instantiatedPanelSituations.Count > 0)
            {
                panelToOpen.GetComponent<OverviewCategoryPanel>().instantiatedPanelSituations.Last().GetComponent<TemplateOverviewItem>().OnClick();
            }
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Waits for a bit and resets the scroll rects on the detail panel.
    private IEnumerator WaitAndResetScrollRects()
    {

        // Two end-of-frame waits let newly activated panels finish their layout before the scroll
        // positions are set.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        //Reset the scroll rect's verticalNormalizedPosition to 1.
        foreach (GameObject panel in panels)
        {
            // A verticalNormalizedPosition of 1 is the top of the scroll view. Every panel is
            // reset, not only the open one.
            panel.GetComponent<OverviewCategoryPanel>().policiesScrollRect.verticalNormalizedPosition = 1;
            panel.GetComponent<OverviewCategoryPanel>().situationsScrollRect.verticalNormalizedPosition = 1;
        }
    }
    #endregion
    #region Show and Hide Overview Panel

    //Method that brings the overview panel on screen.
    public void OpenOverviewPanel()
    {
        // Acts as a toggle: calling it while the panel is on closes it instead.
        try
        {
            //Check if the overview panel is not on first so you can open it.
            if(!isOverviewPanelOn)
            {
                // close other panels when open
                if (politicalConnectionsPanelContainer.activeSelf)
                    politicalConnectionsPanel.ClosePoliticalConnectionsPanel();

                //Wait until all elements are initialized properly then reset back to the 1st situation automatically.
                StartCoroutine(WaitAndResetScrollRects());

                //Trigger the animator components to trigger opening animations.
                animator.SetTrigger("ShowOverviewPanel");

                //Trigger the event to zoom out using the camera controller.
                cameraController.ZoomOut();

                // Reset all token animations and hide the indicators.
                tokenManager.ResetAllTokenAnimations();
                // Indicators stay off while the panel is open; CloseOverviewPanel turns them back
                // on.
                tokenManager.DisableAllIndicators();
                //Set the bool so that it is true.
                isOverviewPanelOn = true;
            }
            else
            {
                //The overview button and its hotkey O close it again.
                CloseOverviewPanel();
            }
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Method that hides the overview panel.
    public void CloseOverviewPanel()
    {
        try
        {
            //Check if the overview panel is on first so you can close it.
            if(isOverviewPanelOn)
            {

                //Trigger the animator components to trigger closing animations.
                animator.SetTrigger("HideOverviewPanel");

                tokenManager.EnableAllIndicators();
                //Set the bool so that it is false.
                isOverviewPanelOn = false;
            }
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    #endregion
    #region Notification Pulse

    //Method that shows the notification pulse signifying that there is a new policy/situation added to the overview panel.
    public void ShowNotificationPulse()
    {
        // The pulse object is switched on before the trigger so its Animator is active when it
        // receives it.
        try
        {
            //Enable the notification pulse object.
            overviewPanelNotificationPulse.SetActive(true);

            //Trigger the notification pulse animation.
            overviewPanelNotificationPulse.GetComponent<Animator>().SetTrigger("Pulsate");
        }
        catch(System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    #endregion
    #region Notification Icon

    //Show the notification icon for the corresponding policy.
    public void ShowNotificationForPolicy(Policy policy)
    {
        try
        {
            switch (policy.category)
            {
                case "Law":
                    // The tab icon is shown only when that tab is not the open one, while the item
                    // icon is always shown. Indices 0 to 5 of toggles and notificationIcons must
                    // follow the order Law, Economy, Military, Welfare, Order, Diplomacy.
                    if(!toggles[0].GetComponent<Toggle>().isOn)
                    notificationIcons[0].SetActive(true);

                    // Runs after AddPolicy has instantiated the item and finds it by name. Each
                    // item needs a child named "NotificationIcon".
                    var lawObject = lawPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    var lawNotificationIcon = lawObject.transform.Find("NotificationIcon");
                    lawNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Economy":
                    if (!toggles[1].GetComponent<Toggle>().isOn)
                        notificationIcons[1].SetActive(true);

                    var economyObject = economyPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    var economyNotificationIcon = economyObject.transform.Find("NotificationIcon");
                    economyNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Military":
                    if (!toggles[2].GetComponent<Toggle>().isOn)
                        notificationIcons[2].SetActive(true);

                    var militaryObject = militaryPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    var militaryNotificationIcon = militaryObject.transform.Find("NotificationIcon");
                    militaryNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Welfare":
                    if (!toggles[3].GetComponent<Toggle>().isOn)
                        notificationIcons[3].SetActive(true);

                    var welfareObject = welfarePanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    var welfareNotificationIcon = welfareObject.transform.Find("NotificationIcon");
                    welfareNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Order":
                    if (!toggles[4].GetComponent<Toggle>().isOn)
                        notificationIcons[4].SetActive(true);

                    var orderObject = orderPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    var orderNotificationIcon = orderObject.transform.Find("NotificationIcon");
                    orderNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Diplomacy":
                    if (!toggles[5].GetComponent<Toggle>().isOn)
                        notificationIcons[5].SetActive(true);

                    var diplomacyObject = diplomacyPanel.instantiatedPanelPolicies.Find(ipp => ipp.name == policy.policyText);
                    var diplomacyNotificationIcon = diplomacyObject.transform.Find("NotificationIcon");
                    diplomacyNotificationIcon.gameObject.SetActive(true);
                    break;
            }
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Show the notification icon for the corresponding situation.
    public void ShowNotificationForSituation(Situation situation)
    {
        try
        {
            switch (situation.category)
            {
                case "Law":
                    if (!toggles[0].GetComponent<Toggle>().isOn)
                        notificationIcons[0].SetActive(true);

                    // For a situation whose severity matched no case there is no item, so Find
                    // returns null and the exception is logged. The tab icon set just above stays
                    // on.
                    var lawObject = lawPanel.instantiatedPanelSituations.Find(isp => isp.name == situation.situationText);
                    var lawNotificationIcon = lawObject.transform.Find("NotificationIcon");
                    lawNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Economy":
                    if (!toggles[1].GetComponent<Toggle>().isOn)
                        notificationIcons[1].SetActive(true);

                    var economyObject = economyPanel.instantiatedPanelSituations.Find(isp => isp.name == situation.situationText);
                    var economyNotificationIcon = economyObject.transform.Find("NotificationIcon");
                    economyNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Military":
                    if (!toggles[2].GetComponent<Toggle>().isOn)
                        notificationIcons[2].SetActive(true);

                    var militaryObject = militaryPanel.instantiatedPanelSituations.Find(isp => isp.name == situation.situationText);
                    var militaryNotificationIcon = militaryObject.transform.Find("NotificationIcon");
                    militaryNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Welfare":
                    if (!toggles[3].GetComponent<Toggle>().isOn)
                        notificationIcons[3].SetActive(true);

                    var welfareObject = welfarePanel.instantiatedPanelSituations.Find(isp => isp.name == situation.situationText);
                    var welfareNotificationIcon = welfareObject.transform.Find("NotificationIcon");
                    welfareNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Order":
                    if (!toggles[4].GetComponent<Toggle>().isOn)
                        notificationIcons[4].SetActive(true);

                    var orderObject = orderPanel.instantiatedPanelSituations.Find(isp => isp.name == situation.situationText);
                    var orderNotificationIcon = orderObject.transform.Find("NotificationIcon");
                    orderNotificationIcon.gameObject.SetActive(true);
                    break;

                case "Diplomacy":
                    if (!toggles[5].GetComponent<Toggle>().isOn)
                        notificationIcons[5].SetActive(true);

                    var diplomacyObject = diplomacyPanel.instantiatedPanelSituations.Find(isp => isp.name == situation.situationText);
                    var diplomacyNotificationIcon = diplomacyObject.transform.Find("NotificationIcon");
                    diplomacyNotificationIcon.gameObject.SetActive(true);
                    break;
            }
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    #endregion
}
