using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The decision and bill panels of a month scene: the decision panel with its option template, the bill panel
    /// with its sign and veto buttons (each behind a confirmation overlay), the continue bars that resume them,
    /// and the month's bill conditions.
    /// </summary>
    public static partial class MonthScene
    {
        static void Decisions(GameObject canvas, out BillPanel billPanel, out DecisionPanel decisionPanel, out ContinueBillPanel continueBillPanel, out ContinueDecisionPanel continueDecisionPanel)
        {
            decisionPanel = Ui.Make<DecisionPanel>("DecisionPanel", canvas);
            GameObject decisionContainer = Container("DecisionContainer", decisionPanel.gameObject);
            decisionPanel.decisionName = Ui.Text("DecisionName", decisionContainer);
            decisionPanel.decisionDescription = Selectable(Ui.Text("DecisionDescription", decisionContainer));
            Ui.Button("MinimiseDecision", decisionContainer, "Minimise", decisionPanel, "HideDecisionPanel");
            // The option template: a button whose click calls its own TemplateDecision (re-targeted in each clone).
            Button option = Ui.Button("DecisionOption", Ui.Make("DecisionOptions", decisionContainer), "", null, null, false);
            Ui.Text("Title", option.gameObject);
            TemplateDecision templateDecision = option.gameObject.AddComponent<TemplateDecision>();
            templateDecision.decisionPanel = decisionPanel;
            option.onClick.AddPersistentListener(templateDecision, "OnDecisionClick");
            decisionPanel.templateDecisionOption = option.gameObject;

            billPanel = Ui.Make<BillPanel>("BillPanel", canvas);
            GameObject billContainer = Container("BillContainer", billPanel.gameObject);
            billPanel.billName = Ui.Text("BillName", billContainer);
            billPanel.billDescription = Selectable(Ui.Text("BillDescription", billContainer));
            Ui.Button("MinimiseBill", billContainer, "Minimise", billPanel, "HideBillPanel");
            foreach (string choice in new[] { "Sign", "Veto" })
            {
                ConfirmationPanel confirmation = ConfirmationOverlay<ConfirmationPanel>(choice + "Confirmation", canvas, billContainer, billPanel, choice + "Bill");
                confirmation.currentlyActivePanel = billContainer;
                Ui.Button(choice + "Button", billContainer, choice, confirmation, "OpenConfirmationPanel");
            }

            continueDecisionPanel = Ui.Make<ContinueDecisionPanel>("ContinueDecisionPanel", canvas);
            GameObject decisionBar = Container("ContinueDecisionBar", continueDecisionPanel.gameObject);
            continueDecisionPanel.decisionName = Ui.Text("DecisionName", decisionBar);
            // FocusOnToken reads the decision that HideContinueDecisionPanel clears: it comes first.
            continueDecisionPanel.button = Ui.Button("ContinueDecision", decisionBar, "Continue", continueDecisionPanel, "FocusOnToken");
            continueDecisionPanel.button.onClick.AddPersistentListener(decisionPanel, "ShowDecisionPanel");
            continueDecisionPanel.button.onClick.AddPersistentListener(continueDecisionPanel, "HideContinueDecisionPanel");
            decisionPanel.continueDecisionPanel = continueDecisionPanel;

            continueBillPanel = Ui.Make<ContinueBillPanel>("ContinueBillPanel", canvas);
            GameObject billBar = Container("ContinueBillBar", continueBillPanel.gameObject);
            continueBillPanel.billName = Ui.Text("BillName", billBar);
            continueBillPanel.button = Ui.Button("ContinueBill", billBar, "Continue", continueBillPanel, "FocusOnToken");
            continueBillPanel.button.onClick.AddPersistentListener(billPanel, "ShowBillPanel");
            continueBillPanel.button.onClick.AddPersistentListener(continueBillPanel, "HideContinueBillPanel");
            billPanel.continueBillPanel = continueBillPanel;
        }

        /// <summary>What the panels reach once the month's managers and the conversation log are made.</summary>
        static void ConnectDecisions(InputManager inputManager, VariableManager variableManager, TurnManager turnManager, GrainEffect grainEffect)
        {
            foreach (MonoBehaviour panel in new MonoBehaviour[] { inputManager.decisionPanel, inputManager.billPanel, inputManager.continueDecisionPanel, inputManager.continueBillPanel })
            {
                Wire(panel, variableManager, turnManager, grainEffect, inputManager.tokenManager, inputManager.cameraController, inputManager.continueDialoguePanel.conversationLogUI);
            }

            // Month 2's tax bill is enabled once the metro bill is signed, Holsord's factory aid once the railway protest is over.
            SceneAttributes sceneAttributes = GameObject.Find("SceneAttributes").GetComponent<SceneAttributes>();
            if (turnManager.turnNo != 2) return;
            sceneAttributes.decisionConditions.Add(new DecisionConditionDetails
            {
                decisionName = "Factory Aid",
                tokenName = "Holsord",
                conditions = new List<DecisionConditionVariable> { new DecisionConditionVariable { variableName = "GameCondition.Turn02_RailwayProtest_Done", expectedValue = "true" } },
            });
            sceneAttributes.billConditions.Add(new BillConditionDetails
            {
                billName = "Harbour Tax Bill",
                tokenName = "Holsord",
                conditions = new List<BillConditionVariable> { new BillConditionVariable { variableName = "BillsVar.Turn02_Metro_Signed", expectedValue = "true" } },
            });
        }

        /// <summary>A panel's container, which the panel's Animator shows and hides.</summary>
        static GameObject Container(string name, GameObject panel)
        {
            GameObject container = Ui.Make(name, panel, false);
            Ui.ShowHide(panel, container);
            return container;
        }

        /// <summary>
        /// The "Are you sure?" overlay (ConfirmationPanel or its panel-specific twins) over a panel with a CanvasGroup,
        /// which the overlay makes non-interactable while it shows: Confirm calls target.method and hides the
        /// overlay, Back only hides it. The caller sets the overlay's panel field (currentlyActivePanel, panelCanvasGroup).
        /// </summary>
        public static T ConfirmationOverlay<T>(string name, GameObject canvas, GameObject activePanel, Object target, string method) where T : Component
        {
            T confirmationPanel = Ui.Make<T>(name, canvas);
            if (activePanel.GetComponent<CanvasGroup>() == null) activePanel.AddComponent<CanvasGroup>();
            GameObject overlay = Container(name + "Overlay", confirmationPanel.gameObject);
            Ui.Text("Question", overlay, "Are you sure?");
            Button confirm = Ui.Button("Confirm", overlay, "Confirm", target, method);
            confirm.onClick.AddPersistentListener(confirmationPanel, "HideConfirmationPanel");
            Ui.Button("Back", overlay, "Back", confirmationPanel, "HideConfirmationPanel");
            return confirmationPanel;
        }
    }
}
