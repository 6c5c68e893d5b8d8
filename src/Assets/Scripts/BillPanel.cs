/*
 * Shows one bill on an animated panel, with its codex keywords turned into coloured links, and
 * lets the player minimise it, reopen it, sign it or veto it. Minimising hands the bill to the
 * continue bill panel, and the parameterless ShowBillPanel brings it back unchanged. Signing or
 * vetoing writes that choice's variables into the Dialogue System's Lua state, reports the bill's
 * name to the turn manager and hides the panel. The camera zooms out a moment later. isBillPanelOn
 * stops a show or hide from running twice, and isBillCompleted stops a bill from being applied
 * twice. The animator is only fetched in Start, so every method needs Start to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class BillPanel : MonoBehaviour
{
    /// <summary>
    /// This bool returns true if the panel is on screen.
    /// </summary>
    public bool isBillPanelOn;

    /// <summary>
    /// The bill that is shown on the panel.
    /// </summary>
    public Bill currentBill;

    /// <summary>
    /// If any of these scene references is missing, the calling method throws and its catch only
    /// logs the stack trace. The state flags are set last, so they stay as they were.
    /// </summary>
    public ContinueBillPanel continueBillPanel;
    public TurnManager turnManager;
    public VariableManager variableManager;
    public ConversationLogUI conversationLogUI;
    public TextMeshProUGUI billName;
    public TextMeshProUGUI billDescription;
    public GrainEffect grainEffect;
    public TokenManager tokenManager;
    public CameraController cameraController;

    //True once the bill is signed or vetoed, so a double click does not apply it twice.
    private bool isBillCompleted;
    /// <summary>
    /// Stays null until Start runs, so a call made before then throws at the first SetTrigger.
    /// </summary>
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Method that brings the minimised bill back on screen (continue bill panel button).
    /// </summary>
    public void ShowBillPanel()
    {
        try
        {
            // Calling it again while the panel is up does nothing, so a second click does not fire
            // the Show trigger again.
            if (isBillPanelOn == false)
            {
                animator.SetTrigger("Show");

                // These are undone by the matching calls in HideBillPanel and CompleteBill, so
                // shows and hides must stay paired.
                grainEffect.ShowGrainEffect();
                tokenManager.DisableAllIndicators();

                // This is set only after every call above has succeeded, so a failed show leaves
                // the panel counted as off and it can be tried again.
                isBillPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that shows a bill with its name and description, with links for the codex keywords.
    /// </summary>
    public void ShowBillPanel(Bill bill)
    {
        try
        {
            if (isBillPanelOn == false)
            {
                // Kept for SignBill, VetoBill and HideBillPanel, which act on whatever bill was
                // shown last.
                currentBill = bill;

                animator.SetTrigger("Show");

                billName.text = bill.billName;

                string processedBillDescription = bill.billDescription;

                foreach (var codexEntry in variableManager.allCodexEntriesSortedByKeyword)
                {
                    // Longest keywords are tried first. If an entry has "Party Congress" and
                    // "Party", the longer one is linked and the break below stops the shorter one
                    // from being tested.
                    List<string> keywordsSortedByLength = codexEntry.keywords.OrderByDescending(k => k.Length).ToList();

                    foreach (var keyword in keywordsSortedByLength)
                    {
                        // The lookbehind skips a match right after '>' and the lookaheads skip one
                        // followed by ':' or '<'. A keyword already wrapped as
                        // "<color=#...>Party</color>" is therefore not wrapped again by a later
                        // entry.
                        if (Regex.IsMatch(processedBillDescription, @"\b(?<!>)" + Regex.Escape(keyword) + @"(?!:)(?!<)\b") && !string.IsNullOrEmpty(keyword) && codexEntry.isEnabled == true)
                        {
                            // Entries the player has already been notified of use the read colour,
                            // and the rest use the normal colour.
                            if (codexEntry.isUserNotified == true)
                            {
                                processedBillDescription = Regex.Replace(processedBillDescription, @"\b(?<!>)" + Regex.Escape(keyword) + @"(?!:)(?!<)\b", "<link><color=#" + ColorUtility.ToHtmlStringRGB(conversationLogUI.linkReadColor) + ">" + keyword + "</color></link>");
                                // Only one keyword per entry is linked, but every place it occurs
                                // in the text is replaced.
                                break;
                            }
                            else
                            {
                                processedBillDescription = Regex.Replace(processedBillDescription, @"\b(?<!>)" + Regex.Escape(keyword) + @"(?!:)(?!<)\b", "<link><color=#" + ColorUtility.ToHtmlStringRGB(conversationLogUI.linkNormalColor) + ">" + keyword + "</color></link>");
                                break;
                            }
                        }
                    }
                }

                billDescription.text = processedBillDescription;

                grainEffect.ShowGrainEffect();
                tokenManager.DisableAllIndicators();

                isBillPanelOn = true;
                // Re-arms sign and veto for the newly shown bill. The parameterless overload does
                // not reset this, so a bill that was already completed stays completed.
                isBillCompleted = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that minimises the bill: an unfinished bill can be continued from the continue bill panel.
    /// </summary>
    public void HideBillPanel()
    {
        try
        {
            if (isBillPanelOn == true)
            {
                animator.SetTrigger("Hide");
                // Runs even though the component is being hidden, and zooms out 0.4 seconds later.
                StartCoroutine(WaitAndZoomOut());

                // The unfinished bill can be reopened from the continue bill panel, which calls
                // the parameterless ShowBillPanel.
                continueBillPanel.ShowContinueBillPanel(currentBill);

                grainEffect.HideGrainEffect();
                tokenManager.EnableAllIndicators();

                isBillPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that signs the bill (sign button).
    /// </summary>
    public void SignBill()
    {
        try
        {
            // Throws into the catch if no bill has been shown yet, because currentBill is still
            // null.
            CompleteBill(currentBill.signBooleanVariables, currentBill.signIntegerVariables);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that vetoes the bill (veto button).
    /// </summary>
    public void VetoBill()
    {
        try
        {
            CompleteBill(currentBill.vetoBooleanVariables, currentBill.vetoIntegerVariables);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Apply the chosen variables ("+N"/"-N" add to or subtract from an integer), finish the bill and close the panel.
    private void CompleteBill(List<DialogueBooleanVariable> booleanVariables, List<DialogueIntegerVariable> integerVariables)
    {
        // The flag is set before anything is applied, so a double click on Sign applies the
        // variables and FinishBill only once.
        if (isBillCompleted == true)
            return;

        isBillCompleted = true;

        // Boolean values are written as they are, and entries with no name are skipped.
        foreach (var booleanVariable in booleanVariables)
        {
            if (!string.IsNullOrEmpty(booleanVariable.variableName))
            {
                DialogueLua.SetVariable(booleanVariable.variableName, booleanVariable.variableValue);
            }
        }

        foreach (var integerVariable in integerVariables)
        {
            if (!string.IsNullOrEmpty(integerVariable.variableName) && !string.IsNullOrEmpty(integerVariable.variableValue))
            {
                // The value is read as a signed change. With "+5" and a current value of 10,
                // Split('+')[1] gives "5" and 15 is stored. The plus sign is tested first.
                if (integerVariable.variableValue.Contains("+"))
                {
                    var variableValue = DialogueLua.GetVariable(integerVariable.variableName).AsInt;
                    variableValue = variableValue + int.Parse(integerVariable.variableValue.Split('+')[1]);

                    DialogueLua.SetVariable(integerVariable.variableName, variableValue);
                }
                else if (integerVariable.variableValue.Contains("-"))
                {
                    // With "-3" and a current value of 10, 7 is stored. A value with neither sign
                    // is ignored, so an absolute number never overwrites the variable.
                    var variableValue = DialogueLua.GetVariable(integerVariable.variableName).AsInt;
                    variableValue = variableValue - int.Parse(integerVariable.variableValue.Split('-')[1]);

                    DialogueLua.SetVariable(integerVariable.variableName, variableValue);
                }
            }
        }

        // Takes effect after the variables are written, so the turn manager sees the updated
        // state.
        turnManager.FinishBill(currentBill.billName);

        // These are the same hide steps as HideBillPanel, but the bill is not sent to the continue
        // bill panel, because it is finished.
        animator.SetTrigger("Hide");
        StartCoroutine(WaitAndZoomOut());

        grainEffect.HideGrainEffect();
        tokenManager.EnableAllIndicators();

        isBillPanelOn = false;
    }

    IEnumerator WaitAndZoomOut()
    {
        // After the delay the camera is sent back to the whole map, and wheel zoom is allowed
        // again.
        yield return new WaitForSeconds(0.4f);

        cameraController.ZoomOut();
        cameraController.enableZoom = true;
    }
}
