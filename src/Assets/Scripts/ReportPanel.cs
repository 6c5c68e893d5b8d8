/*
 * Manages city reports. A report is enabled when its Lua condition variable is true and its turn
 * matches the current turn, and each enabled report is attached to the token of the city it names.
 * Opening a report fills the panel with its title and text, with codex keywords wrapped in
 * coloured links, and marks the report done half a second later. Closing hides the panel, waits
 * for the animation, clears the city's hover and selection flags and zooms the camera out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReportPanel : MonoBehaviour
{
    public Report currentReport;
    public InputManager inputManager;
    public TokenManager tokenManager;
    public GameObject reportPanelContainer;
    public float reportPanelAnimationTime = .1f;
    public bool isReportPanelOn;
    public GameObject city;
    public List<Report> allReports;
    public TurnManager turnManager;
    public VariableManager variableManager;
    public float offsetY;
    public ConversationLogUI conversationLogUI;
    public CameraController cameraController;

    void Start()
    {
        try
        {
            allReports = variableManager.LoadReports();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void InitializeReportPanel()
    {
        // Rebuilds the enabled set from scratch. A report is enabled only when its condition is
        // true and its turn equals the current turn; every other report, including one with no
        // condition, is disabled.
        foreach (var report in allReports)
        {
            if (!string.IsNullOrEmpty(report.conditionVariable))
            {
                if (DialogueLua.GetVariable(report.conditionVariable).AsBool &&
                    report.turnNo == turnManager.turnNo)
                {
                    report.isEnabled = true;
                    // The report is marked notified before AddReport, so AddReport skips its
                    // notification step for reports enabled here.
                    report.isUserNotified = true;
                    AddReport(report);
                    continue;
                }
            }

            report.isEnabled = false;
        }

        variableManager.SaveReports();
    }

    public void CheckForReports()
    {
        try
        {
            foreach (var report in allReports)
            {
                // Only reports not yet enabled are checked, so repeated calls do not attach the
                // same report to a city token twice.
                if (!report.isEnabled && !string.IsNullOrEmpty(report.conditionVariable))
                {
                    if (DialogueLua.GetVariable(report.conditionVariable).AsBool &&
                        report.turnNo == turnManager.turnNo)
                    {
                        AddReport(report);
                        report.isEnabled = true;
                    }
                }
            }

            variableManager.SaveReports();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void AddReport(Report report)
    {
        try
        {
            if (report == null)
            {
                return;
            }

            // The report goes to the token whose name equals the report's cityName. If no token
            // matches, the call on the null result ends in the catch, which logs the report name.
            var cityToken = tokenManager.cityTokens.Find(ct => ct.name == report.cityName).GetComponent<Token>();
            cityToken.reports.Add(report);

            if (report.isUserNotified == false)
            {
                report.isUserNotified = true;
                var reportToUpdateUserNotified = allReports.Find(r => r == report);
                reportToUpdateUserNotified.isUserNotified = true;
            }
        }
        catch (Exception e)
        {
            Log.Error("Parameter: " + report.reportName);
            Log.Error(e.StackTrace);
        }
    }

    public void OpenReportPanel(Report report)
    {
        try
        {
            reportPanelContainer.SetActive(true);
            reportPanelContainer.GetComponent<Animator>().SetTrigger("Show");
            city = tokenManager.cityTokens.Find(ct => ct.name == report.cityName);

            if (city != null)
            {
                var reportText = report.reportText;
                var orderedCodexEntries = variableManager.allCodexEntriesSortedByKeyword;

                foreach (var codexEntry in orderedCodexEntries)
                {
                    // Longer keywords are tried first, so a phrase is linked before a shorter
                    // keyword inside it. The break stops at the first keyword that matches, so
                    // each entry links at most one of its keywords.
                    var sortedKeywords = codexEntry.keywords.OrderByDescending(k => k.Length).ToList();
                    foreach (var keyword in sortedKeywords)
                    {
                        // The pattern matches the keyword as a whole word not directly after > and
                        // not directly before : or <. Text already wrapped, such as
                        // >Keyword</color>, is therefore not wrapped again.
                        if (Regex.IsMatch(reportText, $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b") &&
                            !string.IsNullOrEmpty(keyword) && codexEntry.isEnabled)
                        {
                            // Entries the user was already notified of use the read link colour,
                            // and the others use the normal colour. Each match of keyword X
                            // becomes <link><color=#RRGGBB>X</color></link>.
                            if (codexEntry.isUserNotified)
                            {
                                reportText = Regex.Replace(reportText, $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                                    $"<link><color=#{ColorUtility.ToHtmlStringRGB(conversationLogUI.linkReadColor)}>{keyword}</color></link>");
                                break;
                            }

                            reportText = Regex.Replace(reportText, $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                                $"<link><color=#{ColorUtility.ToHtmlStringRGB(conversationLogUI.linkNormalColor)}>{keyword}</color></link>");
                            break;
                        }
                    }
                }

                reportPanelContainer.transform.Find("HeaderText").GetComponent<TextMeshProUGUI>().text =
                    $"SUBJECT: {report.reportName}";
                reportPanelContainer.transform.Find("ReportText").GetComponent<TextMeshProUGUI>().text = reportText;
            }

            currentReport = report;
            StartCoroutine(WaitAndSetReportAsDone());
            isReportPanelOn = true;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    IEnumerator WaitAndSetReportAsDone()
    {
        // The open report is captured before the wait because CloseReportPanel sets currentReport
        // to null at once.
        var openedReport = currentReport;
        yield return new WaitForSeconds(.5f);
        var report = allReports.Find(r => r == openedReport);
        report.isReportDone = true;
        variableManager.SaveReports();
    }

    public void CloseReportPanel()
    {
        try
        {
            if (isReportPanelOn)
            {
                StartCoroutine(WaitAndHideReportPanel());
                tokenManager.EnableAllIndicators();
                isReportPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public IEnumerator WaitAndHideReportPanel()
    {
        // A yield return cannot sit inside a try block that has a catch clause, so the work before
        // and after the wait is split into two try blocks.
        try
        {
            reportPanelContainer.GetComponent<Animator>().SetTrigger("Hide");
            currentReport = null;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }

        yield return new WaitForSeconds(reportPanelAnimationTime);
        try
        {
            if (city != null)
            {
                city.transform.GetComponent<Animator>().SetBool("isHoveringOver", false);
                city.transform.GetComponent<Animator>().SetBool("isSelected", false);
            }

            cameraController.ZoomOut();
            reportPanelContainer.SetActive(false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
