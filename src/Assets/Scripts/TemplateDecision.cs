/*
 * One option button on the decision panel. Its first click applies the option's Lua variable
 * changes, reports the decision to the turn manager and closes the panel. Later clicks are ignored
 * while isDecisionCompleted is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using PixelCrushers.DialogueSystem;

public class TemplateDecision : MonoBehaviour
{
    public DecisionOptionDetails decisionOptionDetails;
    public DecisionPanel decisionPanel;

    public void OnDecisionClick()
    {
        if (decisionPanel.isDecisionCompleted == true)
            return;

        // The flag is set before any variable changes, so a second click cannot apply the option
        // twice.
        decisionPanel.isDecisionCompleted = true;

        foreach (var decisionOptionBooleanVariable in decisionOptionDetails.decisionOptionBooleanVariables)
        {
             if (!string.IsNullOrEmpty(decisionOptionBooleanVariable.variableName))
             {                
                DialogueLua.SetVariable(decisionOptionBooleanVariable.variableName, decisionOptionBooleanVariable.variableValue);
             }
        }

        foreach (var decisionOptionIntegerVariable in decisionOptionDetails.decisionOptionIntegerVariables)
        {
             if (!string.IsNullOrEmpty(decisionOptionIntegerVariable.variableName))
             {                
                // Integer values are relative changes: on a current value of 5, "+2" stores 7 and
                // "-3" stores 2. A value with neither sign changes nothing, and "+" is checked
                // first. The text after the sign must parse as an int, or int.Parse throws.
                if (!string.IsNullOrEmpty(decisionOptionIntegerVariable.variableValue))
                {
                    if (decisionOptionIntegerVariable.variableValue.Contains("+"))
                    {
                        var variableValue = DialogueLua.GetVariable(decisionOptionIntegerVariable.variableName).AsInt;
                        variableValue = variableValue + int.Parse(decisionOptionIntegerVariable.variableValue.Split('+')[1]);

                        DialogueLua.SetVariable(decisionOptionIntegerVariable.variableName, variableValue);
                    }
                    else if (decisionOptionIntegerVariable.variableValue.Contains("-"))
                    {
                        var variableValue = DialogueLua.GetVariable(decisionOptionIntegerVariable.variableName).AsInt;
                        variableValue = variableValue - int.Parse(decisionOptionIntegerVariable.variableValue.Split('-')[1]);

                        DialogueLua.SetVariable(decisionOptionIntegerVariable.variableName, variableValue);
                    }
                }
             }
        }

        decisionPanel.turnManager.FinishDecision(decisionPanel.currentDecision.decisionName);

        // Closing through CloseDecisionPanel skips the continue panel that HideDecisionPanel would
        // show.
        decisionPanel.CloseDecisionPanel();
    }
}
