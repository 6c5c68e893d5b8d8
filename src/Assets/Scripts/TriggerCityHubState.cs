/*
 * Builds the scrollable list of action buttons shown in the city hub for one city.
 * OpenTriggerCityHubState clears the previous list and fills the header. It then clones
 * templateConversationTrigger for each eligible conversation, report, bill and decision, and sizes
 * the scroll view from how many clones exist. Each clone carries a CityHubTriggerButton whose
 * fields point back at its source item and city. Each finished clone is added to
 * instantiatedConversationTriggers so RemoveAddedTriggers can destroy the set;
 * CityHubTriggerButton calls that removal itself before opening an item. Conversation, bill and
 * decision buttons are greyed out and given a hover tooltip when a conversation is running or
 * cityHubPanel's flags show another panel open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;

public class TriggerCityHubState : MonoBehaviour
{
    public CityHubPanel cityHubPanel;
    public GameObject templateConversationTrigger;
    public TextMeshProUGUI cityName;
    public GameObject capitolIcon;
    /// <summary>
    /// Text colours for the Title and Subtitle of disabled and enabled buttons; report buttons set
    /// neither and keep the template's colour.
    /// </summary>
    public Color disabledTextColor;
    public Color enabledTextColor;
    public GameObject scrollView;
    public GameObject content;
    /// <summary>
    /// Clones made by the four Instantiate methods, of every kind despite the name.
    /// RemoveAddedTriggers destroys them and empties the list, and its Count drives the scroll view
    /// height.
    /// </summary>
    public List<GameObject> instantiatedConversationTriggers;
    /// <summary>
    /// Scroll view heights for one, two, three, and four or more buttons. With the defaults, three
    /// buttons give 240 and seven give 310. With zero buttons none applies and the height stays as
    /// last set.
    /// </summary>
    public float scrollViewHeight_1 = 100f;
    public float scrollViewHeight_2 = 170f;
    public float scrollViewHeight_3 = 240f;
    public float scrollViewHeight_4 = 310f;

    /// <summary>
    /// Rebuilds the list for one city, building conversations, then reports, bills and decisions.
    /// Each list argument must be non-null: a foreach over null throws, the catch logs it, and the
    /// remaining kinds and the resize are skipped.
    /// </summary>
    public void OpenTriggerCityHubState(GameObject city, List<Conversation> cityConversations, List<Report> cityReports, List<Bill> cityBills, List<Decision> cityDecisions)
    {
        try
        {
            // Clears the previous city's buttons first, so reopening the hub does not stack old
            // and new buttons or inflate the count used for sizing.
            RemoveAddedTriggers();
            // Same header logic as DefaultCityHubState: the capitol icon shows only for a city
            // object named Holsord.
            if (city.name == "Holsord") { capitolIcon.SetActive(true); }
            else { capitolIcon.SetActive(false); }
            cityName.text = city.name;

            foreach (var conversation in cityConversations)
            {
                // A conversation is offered when it is enabled and not done. It is skipped if its
                // name equals the last conversation started in the Dialogue System, so the most
                // recently started one is not offered again even before it is marked done.
                if (conversation.isEnabled && conversation.isConversationDone == false && DialogueManager.LastConversationStarted != conversation.conversationName)
                {
                    InstantiateConversationTrigger(conversation, city);
                }
            }

            foreach (var report in cityReports)
            {
                // A report needs a non-empty condition variable whose Dialogue System Lua value
                // reads true. The empty check runs first so GetVariable is not asked for a blank
                // name, and a report with no variable is not listed.
                if (!string.IsNullOrEmpty(report.conditionVariable) && DialogueLua.GetVariable(report.conditionVariable).AsBool && report.isReportDone == false)
                {
                    InstantiateReportTrigger(report, city);
                }
            }

            foreach (var bill in cityBills)
            {
                if (bill.isEnabled && bill.isBillDone == false)
                {
                    InstantiateBillTrigger(bill, city);
                }
            }

            foreach (var decision in cityDecisions)
            {
                if (decision.isEnabled && decision.isDecisionDone == false)
                {
                    InstantiateDecisionTrigger(decision, city);
                }
            }

            // Sizes the scroll view from the button count while keeping its width; for example,
            // two buttons set the height to scrollViewHeight_2, 170 by default.
            switch (instantiatedConversationTriggers.Count)
            {
                case 1: scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_1); break;
                case 2: scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_2); break;
                case 3: scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_3); break;
                case 4: scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_4); break;
            }
            // Counts above four reuse the four-button height, so extra buttons are reached by
            // scrolling instead of growing the view.
            if (instantiatedConversationTriggers.Count > 4) { scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_4); }
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    /// <summary>
    /// Clones the template for one conversation, fills its texts and icon, and enables or disables
    /// it from the current panel state.
    /// </summary>
    private void InstantiateConversationTrigger(Conversation conversation, GameObject city)
    {
        try
        {
            GameObject newConversationTrigger = Instantiate(templateConversationTrigger);
            newConversationTrigger.transform.SetParent(content.transform);
            // The clone copies the template's active state, so it is switched on explicitly.
            newConversationTrigger.SetActive(true);
            // SetParent with one argument keeps the world transform, which can leave a non-unit
            // local scale under a scaled parent; this restores it.
            newConversationTrigger.transform.localScale = new Vector3(1, 1, 1);
            // Each new button moves to index 1, pushing earlier ones down, so the last one built
            // shows first after whatever sits at index 0. Conversations A then B followed by
            // decision D give D, B, A.
            newConversationTrigger.transform.SetSiblingIndex(1);
            // Only the conversation and city are set here. OnClick in CityHubTriggerButton tests
            // the conversation name before the bill, decision and report fields carried over from
            // the template.
            newConversationTrigger.GetComponent<CityHubTriggerButton>().conversation = conversation;
            newConversationTrigger.GetComponent<CityHubTriggerButton>().city = city;
            
            // The template must have TextContainer/Title, TextContainer/Subtitle and
            // IconContainer/TriggerIcon children; a missing one makes Find return null, and the
            // resulting exception is logged by the catch below.
            newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().text = conversation.conversationTitle;
            newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().text = conversation.conversationSubtitle;

            // Twelve checks: a running conversation or any of eleven panel flags on cityHubPanel
            // disables the button. They are read once here, so the button keeps this state until
            // the list is rebuilt, even if a panel later opens or closes.
            if (DialogueManager.IsConversationActive || cityHubPanel.billPanel.isBillPanelOn || cityHubPanel.continueBillPanel.isContinueBillPanelOn || cityHubPanel.decisionPanel.isDecisionPanelOn || cityHubPanel.continueDecisionPanel.isContinueDecisionPanelOn || cityHubPanel.privatisationNationalisationPanel.isPrivatisationNationalisationPanelOn || cityHubPanel.budgetPanel.isBudgetPanelOn || cityHubPanel.presidentialPowersPanel.isPresidentialPowersPanelOn || cityHubPanel.emergencyActPanel.isEmergencyActPanelOn || cityHubPanel.reformistConstitutionalChangesPanel.isConstitutionalChangesPanelOn || cityHubPanel.dictatorConstitutionalChangesPanel.isConstitutionalChangesPanelOn || cityHubPanel.continuePanel.isContinuePanelOn)
            {
                // Only this branch sets interactable; the enabled branch keeps the value copied
                // from the template.
                newConversationTrigger.GetComponent<Button>().interactable = false;
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                // The icon is picked by exact conversationType string; a type matching none of the
                // seven keeps the template's sprite.
                if (conversation.conversationType == "Administration") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledAdminIcon; }
                else if (conversation.conversationType == "EconomyAndTax") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledEconomyIcon; }
                else if (conversation.conversationType == "ForeignPolicyAndTrade") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledDiplomacyIcon; }
                else if (conversation.conversationType == "InfrastructureAndTransportation") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledInfrasIcon; }
                else if (conversation.conversationType == "Personal") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledPersonalIcon; }
                else if (conversation.conversationType == "SecurityAndOrder") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledSecurityIcon; }
                else if (conversation.conversationType == "PublicServicesAndWelfare") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledWelfareIcon; }
                // A non-interactable Button still lets an EventTrigger receive pointer events, so
                // hovering explains why the button is locked; enabled buttons get no tooltip.
                newConversationTrigger.AddComponent<UnityEngine.EventSystems.EventTrigger>();
                newConversationTrigger.GetComponent<UnityEngine.EventSystems.EventTrigger>().AddListener(UnityEngine.EventSystems.EventTriggerType.PointerEnter, a => { cityHubPanel.inputManager.ShowTooltipOnHover("Current scene, bill, decision or panel needs to be finished to proceed."); });
                // PointerExit hides the tooltip again so it does not stay up after the cursor
                // leaves.
                newConversationTrigger.GetComponent<UnityEngine.EventSystems.EventTrigger>().AddListener(UnityEngine.EventSystems.EventTriggerType.PointerExit, a => { cityHubPanel.inputManager.HideTooltipOnExit(); });
            }
            else
            {
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
                if (conversation.conversationType == "Administration") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.adminIcon; }
                else if (conversation.conversationType == "EconomyAndTax") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.economyIcon; }
                else if (conversation.conversationType == "ForeignPolicyAndTrade") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.diplomacyIcon; }
                else if (conversation.conversationType == "InfrastructureAndTransportation") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.infrasIcon; }
                else if (conversation.conversationType == "Personal") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.personalIcon; }
                else if (conversation.conversationType == "SecurityAndOrder") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.securityIcon; }
                else if (conversation.conversationType == "PublicServicesAndWelfare") { newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.welfareIcon; }
            }
            // Recorded here so RemoveAddedTriggers can destroy it and the resize step counts it.
            instantiatedConversationTriggers.Add(newConversationTrigger);
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    /// <summary>
    /// Same construction as InstantiateConversationTrigger but for a bill. The title and subtitle
    /// come from hubBillName and hubBillDescription, and a single bill icon replaces the type
    /// lookup.
    /// </summary>
    private void InstantiateBillTrigger(Bill bill, GameObject city)
    {
        try
        {
            GameObject newConversationTrigger = Instantiate(templateConversationTrigger);
            newConversationTrigger.transform.SetParent(content.transform);
            newConversationTrigger.SetActive(true);
            newConversationTrigger.transform.localScale = new Vector3(1, 1, 1);
            newConversationTrigger.transform.SetSiblingIndex(1);
            newConversationTrigger.GetComponent<CityHubTriggerButton>().bill = bill;
            newConversationTrigger.GetComponent<CityHubTriggerButton>().city = city;

            newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().text = bill.hubBillName;
            newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().text = bill.hubBillDescription;

            // Only five checks disable a bill: a running conversation, or an open bill,
            // continue-bill, decision or continue-decision panel. The budget, powers and other
            // panels that lock conversation buttons do not lock bills.
            if (DialogueManager.IsConversationActive || cityHubPanel.billPanel.isBillPanelOn || cityHubPanel.continueBillPanel.isContinueBillPanelOn || cityHubPanel.decisionPanel.isDecisionPanelOn || cityHubPanel.continueDecisionPanel.isContinueDecisionPanelOn)
            {
                newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledBillIcon;
                newConversationTrigger.GetComponent<Button>().interactable = false;
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                newConversationTrigger.AddComponent<UnityEngine.EventSystems.EventTrigger>();
                // Tooltip wording differs per kind; the listener pair mirrors the one on
                // conversation buttons.
                newConversationTrigger.GetComponent<UnityEngine.EventSystems.EventTrigger>().AddListener(UnityEngine.EventSystems.EventTriggerType.PointerEnter, a => { cityHubPanel.inputManager.ShowTooltipOnHover("Finish the currently minimized scene, bill or decision to sign a new bill."); });
                newConversationTrigger.GetComponent<UnityEngine.EventSystems.EventTrigger>().AddListener(UnityEngine.EventSystems.EventTriggerType.PointerExit, a => { cityHubPanel.inputManager.HideTooltipOnExit(); });
            }
            else
            {
                newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.billIcon;
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
            }
            instantiatedConversationTriggers.Add(newConversationTrigger);
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    /// <summary>
    /// Mirrors InstantiateBillTrigger with decision fields, decision icons and the same five
    /// locking checks.
    /// </summary>
    private void InstantiateDecisionTrigger(Decision decision, GameObject city)
    {
        try
        {
            GameObject newConversationTrigger = Instantiate(templateConversationTrigger);
            newConversationTrigger.transform.SetParent(content.transform);
            newConversationTrigger.SetActive(true);
            newConversationTrigger.transform.localScale = new Vector3(1, 1, 1);
            newConversationTrigger.transform.SetSiblingIndex(1);
            newConversationTrigger.GetComponent<CityHubTriggerButton>().decision = decision;
            newConversationTrigger.GetComponent<CityHubTriggerButton>().city = city;
            
            newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().text = decision.hubDecisionName;
            newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().text = decision.hubDecisionDescription;
            
            if (DialogueManager.IsConversationActive || cityHubPanel.billPanel.isBillPanelOn || cityHubPanel.continueBillPanel.isContinueBillPanelOn || cityHubPanel.decisionPanel.isDecisionPanelOn || cityHubPanel.continueDecisionPanel.isContinueDecisionPanelOn)
            {
                newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.disabledDecisionIcon;
                newConversationTrigger.GetComponent<Button>().interactable = false;
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                newConversationTrigger.AddComponent<UnityEngine.EventSystems.EventTrigger>();
                newConversationTrigger.GetComponent<UnityEngine.EventSystems.EventTrigger>().AddListener(UnityEngine.EventSystems.EventTriggerType.PointerEnter, a => { cityHubPanel.inputManager.ShowTooltipOnHover("Finish the currently minimized scene, bill or decision to make a new decision."); });
                newConversationTrigger.GetComponent<UnityEngine.EventSystems.EventTrigger>().AddListener(UnityEngine.EventSystems.EventTriggerType.PointerExit, a => { cityHubPanel.inputManager.HideTooltipOnExit(); });
            }
            else
            {
                newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.decisionIcon;
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
            }
            instantiatedConversationTriggers.Add(newConversationTrigger);
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    /// <summary>
    /// Report buttons are never disabled: no panel check runs, no text colour is set and no tooltip
    /// is added, so interactability and colours are whatever the template holds.
    /// </summary>
    private void InstantiateReportTrigger(Report report, GameObject city)
    {
        try
        {
            GameObject newConversationTrigger = Instantiate(templateConversationTrigger);
            newConversationTrigger.transform.SetParent(content.transform);
            newConversationTrigger.SetActive(true);
            newConversationTrigger.transform.localScale = new Vector3(1, 1, 1);
            newConversationTrigger.transform.SetSiblingIndex(1);
            newConversationTrigger.GetComponent<CityHubTriggerButton>().report = report;
            newConversationTrigger.GetComponent<CityHubTriggerButton>().city = city;

            newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = cityHubPanel.reportIcon;
            // The report icon is forced to 48 by 48, while other kinds keep the template's icon
            // size.
            newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<RectTransform>().sizeDelta = new Vector2(48, 48);
            // The title is built from the city name, for example "Read the report from Holsord";
            // the subtitle wraps reportName in double quotes.
            newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().text = "Read the report from " + city.name;
            newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().text = "\"" + report.reportName + "\"";

            instantiatedConversationTriggers.Add(newConversationTrigger);
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }

    /// <summary>
    /// Destroys each tracked clone and empties the list. It is called at the start of
    /// OpenTriggerCityHubState and by CityHubTriggerButton before it opens an item.
    /// </summary>
    public void RemoveAddedTriggers()
    {
        try
        {
            foreach (GameObject trigger in instantiatedConversationTriggers)
            {
                // DestroyImmediate removes the object now rather than at the end of the frame, so
                // clones built right after this call do not sit beside old ones still pending
                // destruction.
                DestroyImmediate(trigger);
            }
            // Clearing drops the references to destroyed objects, so the next Count and loop start
            // from zero.
            instantiatedConversationTriggers.Clear();
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }
}
