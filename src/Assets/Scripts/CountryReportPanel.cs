/*
 * Loads country reports at Start, attaches each one to its country token when its Dialogue System
 * condition variable reads true on the matching turn, and shows a chosen report with codex
 * keywords turned into colored links. InitializeCountryReportPanel and CheckForCountryReports both
 * pick reports, hand them to AddCountryReport, and save the whole list through VariableManager.
 * Opening a report records it in currentCountryReport and its token in country. Closing plays the
 * Hide animation and, after countryReportPanelAnimationTime, resets the token, zooms the camera
 * out and deactivates the container.
 */
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;

public class CountryReportPanel : MonoBehaviour
{
    public CountryReport currentCountryReport;
    public float countryReportPanelAnimationTime = 0.1f;
    public InputManager inputManager;
    public TokenManager tokenManager;
    public GameObject countryReportPanelContainer;
    public bool isCountryReportPanelOn = false;
    /// <summary>
    /// Token of the report opened last. It stays set after close so the hide coroutine can reset
    /// its Animator, and it is null when no token matched the report's countryName.
    /// </summary>
    public GameObject country = null;
    public List<CountryReport> allCountryReports;
    public TurnManager turnManager;
    public VariableManager variableManager;
    public ConversationLogUI conversationLogUI;
    public CameraController cameraController;
    // Start is called before the first frame update
    void Start()
    {
        try
        {
            allCountryReports = variableManager.LoadCountryReports();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Rebuilds the enabled state for the current turn. A report is enabled and attached only when
    /// its variable is true and turnNo equals turnManager.turnNo, and every other report is
    /// disabled. For example, a report with turnNo 3 is attached when this runs at turn 3 and
    /// disabled again at turn 4.
    /// </summary>
    public void InitializeCountryReportPanel()
    {
        foreach (CountryReport countryReport in allCountryReports)
        {
            if(!String.IsNullOrEmpty(countryReport.conditionVariable))
            {
                bool isVariableTrue = DialogueLua.GetVariable(countryReport.conditionVariable).AsBool;
                if (isVariableTrue && countryReport.turnNo == turnManager.turnNo)
                {
                    countryReport.isEnabled = true;
                    countryReport.isUserNotified = true;
                    AddCountryReport(countryReport);
                } else
                {
                    countryReport.isEnabled = false;
                }

            } else
            {
                countryReport.isEnabled = false;
            }
        }

        // 2023-10-12: Force Update all Country Reports
        // Save
        variableManager.SaveCountryReports();
    }

    /// <summary>
    /// Looks only at reports not yet enabled and never disables any, so calling it several times in
    /// one turn attaches each qualifying report to its token once.
    /// </summary>
    public void CheckForCountryReports()
    {
        try
        {
            foreach (CountryReport countryReport in allCountryReports)
            {
                if (!countryReport.isEnabled && !String.IsNullOrEmpty(countryReport.conditionVariable))
                {
                    bool isVariableTrue = DialogueLua.GetVariable(countryReport.conditionVariable).AsBool;

                    if (isVariableTrue && countryReport.turnNo == turnManager.turnNo)
                    {
                        AddCountryReport(countryReport);
                        countryReport.isEnabled = true;
                    }
                }
            }
            // Save
            variableManager.SaveCountryReports();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Finds the token whose GameObject name equals countryName and appends the report to its list.
    /// If no token matches, Find returns null and the exception is caught and logged with the
    /// report name, and the notified flag is not set.
    /// </summary>
    public void AddCountryReport(CountryReport countryReport)
    {
        try
        {
            if(countryReport == null)
            {
                return;
            }
            tokenManager.countryTokens.Find(ct => ct.name == countryReport.countryName).GetComponent<CountryToken>().countryReports.Add(countryReport);
            
            // Update the loaded report list
            if(!countryReport.isUserNotified)
            {
                countryReport.isUserNotified = true;
                allCountryReports.Find(r => r == countryReport).isUserNotified = true;
            }
        } 
        catch(System.Exception ex)
        {
            Log.Error("Parameter: " + countryReport.reportName);
            Log.Error(ex.StackTrace);
        }
    }

    public void OpenCountryReportPanel(CountryReport countryReport)
    {
        try 
        { 
            countryReportPanelContainer.SetActive(true);
            countryReportPanelContainer.GetComponent<Animator>().SetTrigger("Show");

            country = tokenManager.countryTokens.Find(ct => ct.name == countryReport.countryName);
            if(country != null)
            {
                string reportText = countryReport.reportText;

                // Format report text to include hyperlinks
                foreach (CodexEntry codexEntry in variableManager.allCodexEntriesSortedByKeyword)
                {
                    // Keywords are tried longest first, and the loop stops after the first one
                    // found for each enabled entry. Regex.Replace wraps every whole-word
                    // occurrence of that keyword. The lookbehind for '>' and the lookaheads for
                    // ':' and '<' skip text already wrapped in an inserted tag, so a shorter
                    // keyword from another entry inside a linked phrase is not wrapped again.
                    var orderedKeywords = codexEntry.keywords.OrderByDescending(k => k.Length).ToList();
                    foreach (string keyword in orderedKeywords)
                    {
                        if (Regex.IsMatch(reportText, $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b") && !String.IsNullOrEmpty(keyword) && codexEntry.isEnabled)
                        {

                            // Entries the user was already notified about get linkReadColor and
                            // the others get linkNormalColor, written as an RGB hex string after
                            // '#'.
                            if (codexEntry.isUserNotified)
                            {
                                reportText = Regex.Replace(
                                    reportText,
                                    $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                                    $"<link><color=#{ColorUtility.ToHtmlStringRGB(conversationLogUI.linkReadColor)}>{keyword}</color></link>"
                                ); break;
                            }
                            else
                            { reportText = Regex.Replace(
                                reportText,
                                $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                                $"<link><color=#{ColorUtility.ToHtmlStringRGB(conversationLogUI.linkNormalColor)}>{keyword}</color></link>"
                            ); break; }
                        }
                    }
                }

                // These texts are set only when a token matched, so otherwise the previous
                // report's texts stay. The report is still recorded as current and scheduled to be
                // marked done.
                countryReportPanelContainer.transform.Find("HeaderText").GetComponent<TextMeshProUGUI>().text = countryReport.reportName;
                countryReportPanelContainer.transform.Find("ReportText").GetComponent<TextMeshProUGUI>().text = reportText;
            }
            
            currentCountryReport = countryReport;
            StartCoroutine(WaitAndSetCountryReportAsDone());
            isCountryReportPanelOn = true;
        } 
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
    private IEnumerator WaitAndSetCountryReportAsDone()
    {
        // The report is captured before the wait because the hide coroutine sets
        // currentCountryReport to null and a later open replaces it.
        CountryReport openedCountryReport = currentCountryReport;
        // Note: this hack is so that users can't click the summary button twice
        yield return new WaitForSeconds(0.5f);
        allCountryReports.Find(r => r == openedCountryReport).isReportDone = true;
        variableManager.SaveCountryReports();
    }

    public void CloseCountryReportPanel()
    {
        try
        {
            if (isCountryReportPanelOn)
            {
                // Indicators are re-enabled right away, while the container is hidden only after
                // the coroutine's delay.
                StartCoroutine(WaitAndHideCountryReportPanel());
                tokenManager.EnableAllIndicators();
                isCountryReportPanelOn = false;
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// C# allows no yield return inside a try that has a catch, so the wait sits between two
    /// guarded blocks, and a failure in the first block is logged while the delayed cleanup still
    /// runs.
    /// </summary>
    public IEnumerator WaitAndHideCountryReportPanel()
    {
        try
        {
            countryReportPanelContainer.GetComponent<Animator>().SetTrigger("Hide");
            currentCountryReport = null;
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
        yield return new WaitForSeconds(countryReportPanelAnimationTime);
        try
        {
            if (country != null)
            {
                country.transform.GetComponent<Animator>().SetBool("isHoveringOver", false);
                country.transform.GetComponent<Animator>().SetBool("isSelected", false);
            }
            cameraController.ZoomOut();
            countryReportPanelContainer.SetActive(false);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
