/*
 * Shows a decision to the player. Codex keywords in the description are wrapped in colored link
 * tags. One button is cloned from a template for each option whose condition variable is empty or
 * true in Lua. Showing plays the grain effect and disables token indicators; hiding reverses both
 * and zooms the camera out after 0.4 seconds. TemplateDecision handles option clicks and then
 * calls CloseDecisionPanel. HideDecisionPanel instead passes currentDecision to the continue
 * panel. isDecisionPanelOn stops repeated show or hide calls from triggering the animations again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine.EventSystems;
using System.Linq;
using System.Text.RegularExpressions;

public class DecisionPanel : MonoBehaviour
{
    public bool isDecisionPanelOn;
    public Decision currentDecision;
    /// <summary>
    /// Reset to false each time a decision is shown. TemplateDecision sets it on the first click,
    /// so later clicks are ignored.
    /// </summary>
    public bool isDecisionCompleted;
    public GameObject templateDecisionOption;
    public ContinueDecisionPanel continueDecisionPanel;
    public TurnManager turnManager;
    public VariableManager variableManager;
    public ConversationLogUI conversationLogUI;
    public TextMeshProUGUI decisionName;
    public TextMeshProUGUI decisionDescription;
    /// <summary>
    /// Holds the clones made for the current decision. They are destroyed and the list cleared
    /// before the next decision is shown.
    /// </summary>
    public List<GameObject> instantiatedDecisionOptions;
    private Animator animator;
    public GrainEffect grainEffect;
    public TokenManager tokenManager;
    public CameraController cameraController;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowDecisionPanel()
    {
        try
        {
            if (isDecisionPanelOn == false)
            {
                animator.SetTrigger("Show");

                grainEffect.ShowGrainEffect();
                tokenManager.DisableAllIndicators();

                isDecisionPanelOn = true;
            }                
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ShowDecisionPanel(Decision decision)
    {
        try
        {
            if (isDecisionPanelOn == false)
            {
                // DestroyImmediate removes the old option buttons at once, so they are gone before
                // new clones are added under the same parent.
                foreach (var decisionOption in instantiatedDecisionOptions)
                {
                    DestroyImmediate(decisionOption);
                }

                instantiatedDecisionOptions.Clear();

                currentDecision = decision;

                animator.SetTrigger("Show");

                decisionName.text = decision.decisionName;

                string processedDecisionDescription = decision.decisionDescription;

                // Each enabled codex entry links at most one of its keywords. Keywords are tried
                // longest first and the loop breaks after the first match, so a longer phrase wins
                // over a shorter keyword it contains.
                foreach (var codexEntry in variableManager.allCodexEntriesSortedByKeyword)
                {
                    List<string> keywordsSortedByLength = codexEntry.keywords.OrderByDescending(k => k.Length).ToList();

                    foreach (var keyword in keywordsSortedByLength)
                    {
                        // The pattern matches the keyword as a whole word that is not preceded by
                        // '>' and not followed by ':' or '<'. Text already wrapped as >keyword< by
                        // an earlier replacement is therefore not wrapped again.
                        if (Regex.IsMatch(processedDecisionDescription, @"\b(?<!>)" + Regex.Escape(keyword) + @"(?!:)(?!<)\b") && !string.IsNullOrEmpty(keyword) && codexEntry.isEnabled == true)
                        {   
                            // Keywords the user was already notified about use linkReadColor;
                            // others use linkNormalColor. Every match becomes
                            // <link><color=#RRGGBB>keyword</color></link>, with the color written
                            // in hex.
                            if (codexEntry.isUserNotified == true)
                            {                                
                                processedDecisionDescription = Regex.Replace(processedDecisionDescription, @"\b(?<!>)" + Regex.Escape(keyword) + @"(?!:)(?!<)\b", "<link><color=#" + ColorUtility.ToHtmlStringRGB(conversationLogUI.linkReadColor) + ">" + keyword + "</color></link>");
                                break;
                            }
                            else
                            {
                                processedDecisionDescription = Regex.Replace(processedDecisionDescription, @"\b(?<!>)" + Regex.Escape(keyword) + @"(?!:)(?!<)\b", "<link><color=#" + ColorUtility.ToHtmlStringRGB(conversationLogUI.linkNormalColor) + ">" + keyword + "</color></link>");
                                break;
                            }
                        }
                    }
                }

                decisionDescription.text = processedDecisionDescription;

                foreach (DecisionOptionDetails decisionOptionDetails in decision.decisionOptionDetails)
                {
                    // An option with a condition variable is added only when that Lua variable
                    // reads true. Options without one are always added.
                    if (!string.IsNullOrEmpty(decisionOptionDetails.decisionOptionConditionVariable))
                    {
                        if (DialogueLua.GetVariable(decisionOptionDetails.decisionOptionConditionVariable).asBool == true)
                            InstantiateDecisionOptions(decisionOptionDetails);
                    }
                    else
                    {
                        InstantiateDecisionOptions(decisionOptionDetails);
                    }
                }

                grainEffect.ShowGrainEffect();
                tokenManager.DisableAllIndicators();

                isDecisionPanelOn = true;
                isDecisionCompleted = false;
            }         
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void HideDecisionPanel()
    {
        try
        {
            if (isDecisionPanelOn == true)
            {
                animator.SetTrigger("Hide");
                StartCoroutine(WaitAndZoomOut());

                // Unlike CloseDecisionPanel, this passes the current decision to the continue
                // panel.
                continueDecisionPanel.ShowContinueDecisionPanel(currentDecision);

                grainEffect.HideGrainEffect();
                tokenManager.EnableAllIndicators();

                isDecisionPanelOn = false;
            }             
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void CloseDecisionPanel()
    {
        try
        {
            if (isDecisionPanelOn == true)
            {
                animator.SetTrigger("Hide");
                StartCoroutine(WaitAndZoomOut());

                grainEffect.HideGrainEffect();
                tokenManager.EnableAllIndicators();

                isDecisionPanelOn = false;
            }            
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    IEnumerator WaitAndZoomOut()
    {
        // The camera zooms out 0.4 seconds after the hide trigger, and then zooming is enabled
        // again.
        yield return new WaitForSeconds(0.4f);

        cameraController.ZoomOut();
        cameraController.enableZoom = true;
    }

    public void InstantiateDecisionOptions(DecisionOptionDetails decisionOptionDetails)
    {
        try
        {
            // The clone is parented next to the template, activated, and given a local scale of 1,
            // since SetParent keeps the world position and can change local scale. Its Title child
            // gets the option text, and its TemplateDecision gets the option data.
            var clone = Instantiate(templateDecisionOption);

            clone.transform.SetParent(templateDecisionOption.transform.parent);
            clone.SetActive(true);
            clone.transform.localScale = new Vector3(1f,1f,1f);

            clone.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = decisionOptionDetails.decisionOptionText;
            
            clone.GetComponent<TemplateDecision>().decisionOptionDetails = decisionOptionDetails;

            instantiatedDecisionOptions.Add(clone);
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
