/*
 * Builds the trigger state of the country hub: a scrollable list with one row per pending
 * conversation or report of a country. OpenTriggerCountryHubState destroys earlier rows, adds a
 * conversation row for each enabled, unfinished conversation that was not the last one started,
 * then a report row for each report whose Lua condition variable is true and which isn't done, and
 * finally sizes the scroll view from the row count. Each row is a copy of
 * templateConversationTrigger whose CountryHubTriggerButton receives the item and country, so a
 * click is handled by that button. Conversation rows are greyed, made unclickable and given a
 * tooltip while any conversation or listed panel is open.
 */
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TriggerCountryHubState : MonoBehaviour
{
    public CountryHubPanel countryHubPanel;
    /// <summary>
    /// Row template copied for every conversation and report row; the code below looks up its
    /// CountryHubTriggerButton, Button and the children TextContainer/Title, TextContainer/Subtitle
    /// and IconContainer/TriggerIcon.
    /// </summary>
    public GameObject templateConversationTrigger;
    public TextMeshProUGUI countryName;
    /// <summary>
    /// Text colours for blocked and clickable conversation rows; report rows keep the template's
    /// colours.
    /// </summary>
    public Color disabledTextColor;
    public Color enabledTextColor;

    public GameObject scrollView;
    /// <summary>
    /// Parent of the rows inside scrollView.
    /// </summary>
    public GameObject content;

    /// <summary>
    /// Every row made by either Instantiate method, conversations and reports alike; its count sets
    /// the scroll view height, and RemoveAddedTriggers empties it.
    /// </summary>
    public List<GameObject> instantiatedConversationTriggers;

    /// <summary>
    /// Heights for one to four rows, 70 apart; more than four rows also get scrollViewHeight_4.
    /// </summary>
    public float scrollViewHeight_1 = 100f;
    public float scrollViewHeight_2 = 170f;
    public float scrollViewHeight_3 = 240f;
    public float scrollViewHeight_4 = 310f;

    public void OpenTriggerCountryHubState(GameObject country, List<Conversation> countryConversations, List<CountryReport> countryReports)
    {
        try
        {
            // Clearing first keeps rows from piling up when the state is reopened for the same or
            // another country.
            RemoveAddedTriggers();
            countryName.text = country.name;

            // For loop all the conversations
            foreach (var conversation in countryConversations)
            {
                // Check if the conversation is enabled and is not done yet
                if (conversation.isEnabled && conversation.isConversationDone == false && DialogueManager.LastConversationStarted != conversation.conversationName)
                {
                    // Excludes the conversation the Dialogue System last started, even if it isn't
                    // yet marked done.
                    InstantiateConversationTrigger(conversation, country);
                }
            }

            // For loop all the reports
            foreach (var countryReport in countryReports)
            {
                // Check if the report has a condition
                if (string.IsNullOrEmpty(countryReport.conditionVariable) == false)
                {
                    // Check if all these are true = condition is fulfilled & report is not done yet
                    if (DialogueLua.GetVariable(countryReport.conditionVariable).AsBool == true && countryReport.isReportDone == false)
                    {
                        // Reports with an empty condition variable never get a row.
                        InstantiateReportTrigger(countryReport, country);
                    }
                }
            }

            // Scroll View Handling
            switch (instantiatedConversationTriggers.Count)
            {
                // A count of 0 matches no case, so the scroll view keeps whatever height it had.
                // Example: two conversations and one report give three rows and a height of 240.
                case 1:
                    scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_1);
                    break;
                case 2:
                    scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_2);
                    break;
                case 3:
                    scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_3);
                    break;
                case 4:
                    scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_4);
                    break;
            }

            if (instantiatedConversationTriggers.Count > 4)
            {
                // Counts above four are capped at the four-row height, so six rows still get 310.
                scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, scrollViewHeight_4);
            }
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    private void InstantiateConversationTrigger(Conversation conversation, GameObject country)
    {
        try
        {
            // Instantiate and cast a template trigger
            var newConversationTrigger = Instantiate(templateConversationTrigger);
            // SetParent keeps world scale by default, so localScale is reset to 1 just below to
            // undo any parent scaling.
            newConversationTrigger.transform.SetParent(content.transform);
            newConversationTrigger.SetActive(true);
            newConversationTrigger.transform.localScale = new Vector3(1f, 1f, 1f);
            // Each new row goes to index 1, ahead of earlier rows, leaving index 0 to the
            // content's first child. Rows therefore show in reverse order of creation:
            // conversations A then B appear as B, A, and reports, added last, sit above all
            // conversations.
            newConversationTrigger.transform.SetSiblingIndex(1);

            // Set the conversation, country and label
            newConversationTrigger.GetComponent<CountryHubTriggerButton>().conversation = conversation;
            newConversationTrigger.GetComponent<CountryHubTriggerButton>().country = country;
            newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().text = conversation.conversationTitle;
            newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().text = conversation.conversationSubtitle;

            // Disable/Enable trigger button
            if (DialogueManager.IsConversationActive
                || countryHubPanel.billPanel.isBillPanelOn
                || countryHubPanel.continueBillPanel.isContinueBillPanelOn
                || countryHubPanel.decisionPanel.isDecisionPanelOn
                || countryHubPanel.continueDecisionPanel.isContinueDecisionPanelOn
                || countryHubPanel.privatisationNationalisationPanel.isPrivatisationNationalisationPanelOn
                || countryHubPanel.budgetPanel.isBudgetPanelOn
                || countryHubPanel.presidentialPowersPanel.isPresidentialPowersPanelOn
                || countryHubPanel.emergencyActPanel.isEmergencyActPanelOn
                || countryHubPanel.reformistConstitutionalChangesPanel.isConstitutionalChangesPanelOn
                || countryHubPanel.dictatorConstitutionalChangesPanel.isConstitutionalChangesPanelOn
                || countryHubPanel.continuePanel.isContinuePanelOn
                )
            {
                // Blocked while any conversation runs or any of the listed bill, decision, policy
                // or continue panels is open; this state is fixed when the row is made and changes
                // only when the rows are rebuilt.
                newConversationTrigger.GetComponent<Button>().interactable = false;
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = disabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = disabledTextColor;

                // Handle the icon
                if (conversation.conversationType == "Administration")
                {
                    // A conversationType matching none of these strings leaves the template's
                    // icon.
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledAdminIcon;
                }
                else if (conversation.conversationType == "EconomyAndTax")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledEconomyIcon;
                }
                else if (conversation.conversationType == "ForeignPolicyAndTrade")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledDiplomacyIcon;
                }
                else if (conversation.conversationType == "InfrastructureAndTransportation")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledInfrasIcon;
                }
                else if (conversation.conversationType == "Personal")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledPersonalIcon;
                }
                else if (conversation.conversationType == "SecurityAndOrder")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledSecurityIcon;
                }
                else if (conversation.conversationType == "PublicServicesAndWelfare")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.disabledWelfareIcon;
                }

                // Add event listener to raise tooltip when hover over country button
                newConversationTrigger.AddComponent<EventTrigger>();
                // Tooltip listeners are added only to blocked rows, to tell the player why they
                // can't be clicked.
                newConversationTrigger.GetComponent<EventTrigger>().AddListener(EventTriggerType.PointerEnter, (a => { countryHubPanel.inputManager.ShowTooltipOnHover("Current scene, bill, decision or panel needs to be finished to proceed."); }));
                newConversationTrigger.GetComponent<EventTrigger>().AddListener(EventTriggerType.PointerExit, (a => { countryHubPanel.inputManager.HideTooltipOnExit(); }));
            }
            else
            {
                // This branch doesn't set interactable, so it stays as the template has it.
                newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().color = enabledTextColor;
                newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().color = enabledTextColor;

                // Handle the icon
                if (conversation.conversationType == "Administration")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.adminIcon;
                }
                else if (conversation.conversationType == "EconomyAndTax")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.economyIcon;
                }
                else if (conversation.conversationType == "ForeignPolicyAndTrade")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.diplomacyIcon;
                }
                else if (conversation.conversationType == "InfrastructureAndTransportation")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.infrasIcon;
                }
                else if (conversation.conversationType == "Personal")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.personalIcon;
                }
                else if (conversation.conversationType == "SecurityAndOrder")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.securityIcon;
                }
                else if (conversation.conversationType == "PublicServicesAndWelfare")
                {
                    newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.welfareIcon;
                }
            }

            // Add into list
            instantiatedConversationTriggers.Add(newConversationTrigger);
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    private void InstantiateReportTrigger(CountryReport countryReport, GameObject country)
    {
        try
        {
            // Instantiate and cast a template trigger
            var newConversationTrigger = Instantiate(templateConversationTrigger);
            newConversationTrigger.transform.SetParent(content.transform);
            newConversationTrigger.SetActive(true);
            newConversationTrigger.transform.localScale = new Vector3(1f, 1f, 1f);
            newConversationTrigger.transform.SetSiblingIndex(1);

            // Set the conversation, country and label
            newConversationTrigger.GetComponent<CountryHubTriggerButton>().countryReport = countryReport;
            newConversationTrigger.GetComponent<CountryHubTriggerButton>().country = country;
            // Report rows always use reportIcon at 48 by 48, and this method never greys or blocks
            // them, unlike conversation rows.
            newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<Image>().sprite = countryHubPanel.reportIcon;
            newConversationTrigger.transform.Find("IconContainer").Find("TriggerIcon").GetComponent<RectTransform>().sizeDelta = new Vector2(48f, 48f);
            // Example: for a country object named X and a report named Y, the title reads Read the
            // report from X and the subtitle reads "Y".
            newConversationTrigger.transform.Find("TextContainer").Find("Title").GetComponent<TextMeshProUGUI>().text = "Read the report from " + country.name;
            newConversationTrigger.transform.Find("TextContainer").Find("Subtitle").GetComponent<TextMeshProUGUI>().text = "\"" + countryReport.reportName + "\"";

            // Add into list
            instantiatedConversationTriggers.Add(newConversationTrigger);
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }

    public void RemoveAddedTriggers()
    {
        try
        {
            foreach (var t in instantiatedConversationTriggers)
            {
                // DestroyImmediate removes each row during this call, so rows created right
                // afterwards don't share the content with old ones.
                DestroyImmediate(t);
            }
            // Cleared so the list holds no destroyed references and its count starts again at
            // zero.
            instantiatedConversationTriggers.Clear();
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }
}
