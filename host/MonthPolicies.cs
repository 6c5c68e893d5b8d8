/*
 * Builds the month's policy panels under the canvas and hands them back through out parameters.
 * Policies makes each panel with a container as its first child and adds the panel's option
 * controls. It finishes each one through Closing or ConfirmationOverlay so it gets a minimise
 * button and a confirmed Done, then makes the ContinuePanel that Map reuses. SectionPanel, Power
 * and CompanySlider build the repeated shapes. ConnectPolicies runs later, once OnTurnStart and
 * the dialogue objects exist, and fills the panels' remaining null references by type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The policy panels of a month scene, which conversations open (SendMessage to the panel's object): the budget,
    /// the constitutional changes (reformist and dictator paths) and the emergency act with their section pages, the
    /// presidential powers, the privatisation and nationalisation sliders, each behind its confirmation overlay and
    /// starting its follow-up conversation, and the continue bar (ContinuePanel) that resumes a minimised one.
    /// </summary>
    public static partial class MonthScene
    {
        static void Policies(GameObject canvas, out BudgetPanel budgetPanel, out PresidentialPowersPanel presidentialPowersPanel, out PrivatisationNationalisationPanel privatisationNationalisationPanel,
            out ConstitutionalChangesPanel reformistPanel, out ConstitutionalChangesPanel dictatorPanel, out EmergencyActPanel emergencyActPanel)
        {
            budgetPanel = Ui.Make<BudgetPanel>("BudgetPanel", canvas);
            budgetPanel.conversationToStart = "Policy/BudgetAdopted";
            GameObject budgetContainer = Container("BudgetContainer", budgetPanel.gameObject);
            budgetPanel.currentBudgetText = Ui.Text("CurrentBudget", budgetContainer);
            // Each ministry yields a section whose SectionOptionToggleGroup the budget panel
            // collects. The pages list passed in is a fresh one kept nowhere else, and the
            // variables start with BudgetVar.
            foreach (string ministry in new[] { "Education", "Military" })
            {
                ToggleGroup group = Section(budgetPanel, budgetContainer, new List<GameObject>(), "BudgetVar.", ministry, null, "Cut", "Maintain", "Increase");
                budgetPanel.budgetOptionToggleGroups.Add(group.GetComponent<SectionOptionToggleGroup>());
            }
            // The budget's Done goes on budgetContainer itself, and the confirmation records that
            // container as its currently active panel.
            Closing<ConfirmationPanel>(canvas, budgetContainer, budgetPanel, "Budget", "HideBudgetPanel", "CloseBudgetPanel").currentlyActivePanel = budgetContainer;

            // Both constitutional paths share the same show, hide and close method names and
            // differ only in path name, sections and choices. Only the dictator panel has its path
            // set explicitly.
            reformistPanel = SectionPanel<ConstitutionalChangesPanel>(canvas, "Reformist", "ShowConstitutionalChangesPanel", "HideConstitutionalChangesPanel", "CloseConstitutionalChangesPanel", out GameObject container,
                "Terms", new[] { "TwoTerms", "SixYears" }, "Courts", new[] { "Independent", "Appointed" });
            reformistPanel.constitutionalChangesContainer = container;
            reformistPanel.conversationToStart = "Policy/ReformistConstitution";
            dictatorPanel = SectionPanel<ConstitutionalChangesPanel>(canvas, "Dictator", "ShowConstitutionalChangesPanel", "HideConstitutionalChangesPanel", "CloseConstitutionalChangesPanel", out container,
                "Assembly", new[] { "Dissolved", "Advisory" }, "Succession", new[] { "Appointed", "Elected" });
            dictatorPanel.constitutionalChangePath = ConstitutionalChangePath.Dictator;
            dictatorPanel.constitutionalChangesContainer = container;
            dictatorPanel.conversationToStart = "Policy/DictatorConstitution";
            emergencyActPanel = SectionPanel<EmergencyActPanel>(canvas, "EmergencyAct", "ShowEmergencyActPanel", "HideEmergencyActPanel", "CloseEmergencyActPanel", out container,
                "Measures", new[] { "Curfew", "Censorship", "MartialLaw" }, "Duration", new[] { "ThreeMonths", "Indefinite" });
            emergencyActPanel.emergencyActPanelContainer = container;
            emergencyActPanel.conversationToStart = "Policy/EmergencyDecree";
            // The measures may be taken together; martial law greys out the curfew it includes and hides the short duration.
            Toggle curfew = container.transform.Find("MeasuresSection/MeasuresCurfew").GetComponent<Toggle>();
            Toggle martialLaw = container.transform.Find("MeasuresSection/MeasuresMartialLaw").GetComponent<Toggle>();
            foreach (Toggle measure in container.transform.Find("MeasuresSection").GetComponentsInChildren<Toggle>(true)) measure.group = null;
            martialLaw.gameObject.AddComponent<GrayOutSectionOptionToggles>().sectionOptionTogglesToGrayOut.Add(curfew);
            martialLaw.gameObject.AddComponent<DisableSectionOption>().sectionOptionsToDisable.Add(container.transform.Find("DurationSection/DurationThreeMonths").gameObject);
            // Both reactions are bound to the martial law toggle by the method name
            // OnValueChanged.
            martialLaw.onValueChanged.AddPersistentListener(martialLaw.GetComponent<GrayOutSectionOptionToggles>(), "OnValueChanged");
            martialLaw.onValueChanged.AddPersistentListener(martialLaw.GetComponent<DisableSectionOption>(), "OnValueChanged");

            presidentialPowersPanel = Ui.Make<PresidentialPowersPanel>("PresidentialPowersPanel", canvas);
            presidentialPowersPanel.conversationToStart = "Policy/DecreePowers";
            GameObject powersContainer = Container("PowersContainer", presidentialPowersPanel.gameObject);
            // The three steps, FilledStep1 to FilledStep3, match the limit of three powers that
            // the exceeded tooltip states.
            for (int step = 1; step <= 3; step++) presidentialPowersPanel.filledStepObjects.Add(Ui.Make("FilledStep" + step, powersContainer, false));
            // Only the Bergia special zone has a condition, PoliciesVar.Law_Decree_Stronger; the
            // other four pass an empty one.
            Power(presidentialPowersPanel, powersContainer, "BergiaSpecialZone", "ReformsVar.PresiPower_Strong_BergiaSpecialZone", "PoliciesVar.Law_Decree_Stronger");
            Power(presidentialPowersPanel, powersContainer, "FreeMedicine", "ReformsVar.PresiPower_Weak_FreeMedicine", "");
            Power(presidentialPowersPanel, powersContainer, "RuralEducationInstitutes", "ReformsVar.PresiPower_Default_RuralEducationInstitutes", "");
            Power(presidentialPowersPanel, powersContainer, "PressCouncil", "ReformsVar.PresiPower_Weak_PressCouncil", "");
            Power(presidentialPowersPanel, powersContainer, "TaxHoliday", "ReformsVar.PresiPower_Default_TaxHoliday", "");
            Closing<PresidentialPowersPanelConfirmationPanel>(canvas, powersContainer, presidentialPowersPanel, "Powers", "HidePresidentialPowersPanel", "ClosePresidentialPowersPanel")
                .powersPanelCanvasGroup = powersContainer.GetComponent<CanvasGroup>();

            PrivatisationNationalisationPanel companies = privatisationNationalisationPanel = Ui.Make<PrivatisationNationalisationPanel>("PrivatisationNationalisationPanel", canvas);
            companies.conversationToStart = "Policy/StateCompanies";
            GameObject companiesContainer = Container("CompaniesContainer", companies.gameObject);
            companies.privatisationPanel = Ui.Make("PrivatisationPage", companiesContainer);
            companies.nationalisationPanel = Ui.Make("NationalisationPage", companiesContainer);
            // The privatisation page holds SSC and Nedam, labelled Fully State Owned, and the
            // nationalisation page holds HOS and Bergia Steel, labelled Fully Privatised. Each
            // slider's text and variable name go straight into the panel's fields.
            companies.SSCSlider = CompanySlider(companies, companies.privatisationPanel, "SSC", "SSC", "Fully State Owned", out companies.SSCSliderText, out companies.SSCVariableName);
            companies.NedamSlider = CompanySlider(companies, companies.privatisationPanel, "Nedam", "Nedam", "Fully State Owned", out companies.NedamSliderText, out companies.NedamVariableName);
            companies.HOSSlider = CompanySlider(companies, companies.nationalisationPanel, "HOS", "HOS", "Fully Privatised", out companies.HOSSliderText, out companies.HOSVariableName);
            companies.BergiaSteelSlider = CompanySlider(companies, companies.nationalisationPanel, "BergiaSteel", "Bergia Steel", "Fully Privatised", out companies.BergiaSteelSliderText, out companies.BergiaSteelVariableName);
            // This panel has two pages, each with its own Done, so it skips Closing. Its minimise
            // button and one shared confirmation overlay are made here, and both Done buttons open
            // that overlay.
            Ui.Button("MinimiseCompanies", companiesContainer, "Minimise", companies, "HidePrivatisationNationalisationPanel");
            PrivatisationNationalisationPanelsConfirmationPanel confirmation = ConfirmationOverlay<PrivatisationNationalisationPanelsConfirmationPanel>("CompaniesConfirmation", canvas, companiesContainer, companies, "ClosePrivatisationNationalisationPanel");
            confirmation.panelCanvasGroup = companiesContainer.GetComponent<CanvasGroup>();
            companies.privatisationDoneButton = Ui.Button("PrivatisationDone", companies.privatisationPanel, "Done", confirmation, "OpenConfirmationPanel");
            companies.nationalisationDoneButton = Ui.Button("NationalisationDone", companies.nationalisationPanel, "Done", confirmation, "OpenConfirmationPanel");

            // Map looks for a ContinuePanel under the canvas before making one, so it reuses this
            // one when it already exists.
            ContinuePanel continuePanel = Ui.Make<ContinuePanel>("ContinuePanel", canvas);
            GameObject bar = Container("ContinuePanelBar", continuePanel.gameObject);
            continuePanel.panelTitle = Ui.Text("PanelTitle", bar);
            Ui.Button("ContinuePolicy", bar, "Continue", continuePanel, "HideContinuePanel");
            // Wire fills every null field of a matching type. Passing both constitutional panels
            // would put the first one into both fields, so they are set by name instead.
            Wire(continuePanel, budgetPanel, presidentialPowersPanel, privatisationNationalisationPanel, emergencyActPanel);
            continuePanel.reformistConstitutionalChangesPanel = reformistPanel;
            continuePanel.dictatorConstitutionalChangesPanel = dictatorPanel;
        }

        /// <summary>
        /// A panel of section pages (constitutional changes, emergency act), named after its path: its container holds the
        /// sections and a summary page, which the container's Animator switches to on GoToSection; the summary's Done confirms.
        /// </summary>
        static T SectionPanel<T>(GameObject canvas, string path, string show, string hide, string close, out GameObject container,
            string firstSection, string[] firstChoices, string secondSection, string[] secondChoices) where T : MonoBehaviour
        {
            T panel = Ui.Make<T>(path + "Panel", canvas);
            container = Container(path + "Container", panel.gameObject);
            // T must have a public field named sectionOptionsPanels holding a List<GameObject>;
            // otherwise GetField returns null and this throws. Section receives this same list,
            // and the summary is appended last.
            List<GameObject> pages = (List<GameObject>)typeof(T).GetField("sectionOptionsPanels").GetValue(panel);
            string prefix = "ReformsVar." + path + "_";
            // Each Section call is also given the name of the section that follows it, ending with
            // Summary. With path Reformist, the variables start with ReformsVar.Reformist_.
            Section(panel, container, pages, prefix, firstSection, secondSection, firstChoices);
            Section(panel, container, pages, prefix, secondSection, "Summary", secondChoices);
            GameObject summary = Ui.Make("SummarySection", container);
            pages.Add(summary);
            Animator sections = container.AddComponent<Animator>();
            // For every page, its name minus "Section" names a switch that turns that page on and
            // every other page off. For example, SummarySection gives Summary, which shows only
            // the summary page. Only pages[0] starts active, and the list is never empty because
            // the summary was just added.
            foreach (GameObject page in pages)
            {
                foreach (GameObject other in pages) sections.Switch(page.name.Replace("Section", ""), other, other == page);
                page.SetActive(page == pages[0]);
            }
            // The Done button goes on the summary page, while the confirmation keeps the whole
            // container as its active panel.
            Closing<ConfirmationPanel>(canvas, summary, panel, path, hide, close).currentlyActivePanel = container;
            return panel;
        }

        /// <summary>The way out of a policy panel: its minimise button, and its Done button behind its confirmation overlay, whose Confirm closes the panel.</summary>
        static T Closing<T>(GameObject canvas, GameObject page, MonoBehaviour panel, string name, string hide, string close) where T : Component
        {
            // The panel's first child is taken as its container, so each caller makes the
            // container right after the panel and before anything else under it. The minimise
            // button lands there even when Done goes on another page.
            GameObject container = panel.transform.GetChild(0).gameObject;
            Ui.Button("Minimise" + name, container, "Minimise", panel, hide);
            T confirmation = ConfirmationOverlay<T>(name + "Confirmation", canvas, container, panel, close);
            Ui.Button(name + "Done", page, "Done", confirmation, "OpenConfirmationPanel");
            return confirmation;
        }

        /// <summary>A presidential power's toggle with its three labels, its variable, its condition and its tooltips.</summary>
        static void Power(PresidentialPowersPanel panel, GameObject container, string name, string variable, string condition)
        {
            Toggle toggle = Ui.Toggle(name, container, null, null);
            // Each toggle's change calls the panel's OnValueChange with that same toggle as the
            // argument.
            toggle.onValueChanged.AddPersistentListener(panel, "OnValueChange", toggle);
            foreach (string label in new[] { "Label", "ClickedLabel", "DisabledLabel" }) Ui.Text(label, toggle.gameObject, name);
            PresidentialPower power = toggle.gameObject.AddComponent<PresidentialPower>();
            power.presidentialPowerVariable = variable;
            power.presidentialPowerConditionVariable = condition;
            PresidentialPowerHoverHandler hover = toggle.gameObject.AddComponent<PresidentialPowerHoverHandler>();
            // The requirement is read from the variable's name.
            // ReformsVar.PresiPower_Strong_BergiaSpecialZone contains _Strong_ and needs the
            // stronger decree, while _Weak_ and _Default_ names both fall to Default.
            hover.presidentialPowerDecreeRequirement = variable.Contains("_Strong_") ? PresidentialPowerDecreeRequirement.Stronger : PresidentialPowerDecreeRequirement.Default;
            hover.hoverTooltipText = "A decree: " + name + ".";
            hover.strongerDecreeDisabledTooltipText = "Needs the stronger decree law.";
            hover.defaultDisabledTooltipText = "Not available.";
            hover.exceededMaxAmountTooltipText = "At most three powers.";
            panel.presidentialPowerToggles.Add(toggle);
        }

        /// <summary>A company's slider (0..3, whole numbers) on its page, with its scale label, its variable and the button to its codex entry.</summary>
        static Slider CompanySlider(PrivatisationNationalisationPanel panel, GameObject page, string company, string codexEntry, string label, out TMPro.TextMeshProUGUI text, out string variable)
        {
            // The codex button passes the display name, for example "Bergia Steel" for
            // BergiaSteel, to GoToCodexEntry.
            Ui.Button(company + "Codex", page, "Codex", null, null).onClick.AddPersistentListener(panel, "GoToCodexEntry", codexEntry);
            // The change handler is found by name, so each company needs a panel method built from
            // its string, such as OnHOSSliderChange for HOS.
            Slider slider = Ui.Slider(company + "Slider", page, panel, "On" + company + "SliderChange");
            // The range 0 to 3 in whole numbers gives four positions: 0, 1, 2 and 3.
            slider.minValue = 0;
            slider.maxValue = 3;
            slider.wholeNumbers = true;
            text = Ui.Text(company + "SliderText", page, label);
            // For example, SSC gives PoliciesVar.SSC_Ownership.
            variable = "PoliciesVar." + company + "_Ownership";
            return slider;
        }

        /// <summary>What the policy panels reach once the month's managers, the dialogue panel and OnTurnStart are made.</summary>
        static void ConnectPolicies(GameObject canvas, OnTurnStart onTurnStart, DialoguePanel dialoguePanel, TooltipManager tooltipManager, ConversationLogUI conversationLogUI)
        {
            ContinuePanel continuePanel = canvas.GetComponentInChildren<ContinuePanel>(true);
            // Each of the six panels takes whichever of these four objects exactly matches the
            // type of one of its null fields, and fields set earlier are kept.
            foreach (MonoBehaviour panel in new MonoBehaviour[] { onTurnStart.budgetPanel, onTurnStart.reformistConsitutionalChangesPanel, onTurnStart.dictatorConsitutionalChangesPanel,
                onTurnStart.autocratEmergencyActPanel, onTurnStart.presidentialPowersPanel, onTurnStart.privatisationNationalisationPanel })
            {
                Wire(panel, onTurnStart, dialoguePanel, tooltipManager, continuePanel);
            }
            // The hover handlers are not passed to Wire, so they get the tooltip manager directly,
            // inactive ones included.
            foreach (PresidentialPowerHoverHandler hover in canvas.GetComponentsInChildren<PresidentialPowerHoverHandler>(true)) hover.tooltipManager = tooltipManager;
            conversationLogUI.onTurnStart = onTurnStart;
        }
    }
}
