/*
 * Assembles the Epilogue scene in code. Build makes the event system, the canvas and background,
 * the dialogue UI whose Animator switches on the credits, the EpilogueManager with its ending
 * mappings and three audio sources, and the in-game menu. Summary, with its helpers Tab and
 * PresidentialDetails, builds the summary panel. Build then hands that panel, the fade, the
 * background sprites and the summary texts to the EpilogueDialogueUI, which links the narration to
 * the summary. The fade and the summary panel must exist before the dialogue UI is given them,
 * which is why they are made first.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The objects of the Epilogue scene (build index 15): the ending that Lua chooses, narrated in the Dialogue
    /// System's stock dialogue UI as in the Prologue; then the summary of the presidency (the texts of the summary
    /// conversation, the player's portrait, the political compass, the presidential details, in tabs); then the
    /// credits, after which Escape goes back to the title screen.
    /// </summary>
    public static class EpilogueScene
    {
        public static void Build()
        {
            Ui.Make<EventSystem>("EventSystem");
            GameObject canvas = Ui.Make("Canvas");
            // One list serves twice: it goes to PrologueScene.Background here and is also assigned
            // to epilogueDialogueUI.backgroundImages, so the dialogue UI picks from exactly the
            // sprites the background was built with. Each Sprite is created with only its name
            // set.
            List<Sprite> backgroundImages = new List<Sprite> { new Sprite { name = "Sunset" }, new Sprite { name = "Palace" } };
            GameObject backgroundImage = PrologueScene.Background(canvas, backgroundImages);

            // The dialogue UI: the stock panel of the ending's lines, and the credits that its Animator starts.
            GameObject dialogueUI = Ui.Make<Animator>("DialogueUI", canvas).gameObject;
            GameObject dialoguePanel = Ui.Make("DialoguePanel", dialogueUI, false);
            GameObject credits = Ui.Make("Credits", dialogueUI, false);
            // The StartCredits entry of the dialogue UI's Animator turns the credits object on.
            // Until then the credits stay as created with the false flag, and so does the
            // return-to-menu prompt that is parented under them further down.
            dialogueUI.GetComponent<Animator>().Switch("StartCredits", credits, true);
            Ui.Text("CreditsText", credits, "Suzerain, a game by Torpor Games");
            GameObject fade = Ui.Make<Animator>("Fade", canvas).gameObject;

            // The manager sits on its own root object, and the three audio sources below are made
            // as its children.
            EpilogueManager epilogueManager = Ui.Make<EpilogueManager>("EpilogueManager");
            // Two endings are registered. Each entry pairs a Lua variable name with the
            // conversation to play and a theme clip.
            epilogueManager.epilogueConversationVariableMappings = new List<EpilogueConversationVariableMapping>
            {
                new EpilogueConversationVariableMapping { variableName = "GameCondition.Turn02_Resignation", conversationName = "Epilogue/Resignation", audioClip = new AudioClip { name = "ResignationTheme" } },
                new EpilogueConversationVariableMapping { variableName = "SuzVar.Ending_ImpeachmentTrial", conversationName = "Epilogue/ImpeachmentTrial", audioClip = new AudioClip { name = "ImpeachmentTheme" } },
            };
            // This is the only source left without a clip here. The summary and credits sources
            // get fixed clips, while the ending themes live in the mappings above.
            epilogueManager.audioSource = Ui.Make<AudioSource>("EndingMusic", epilogueManager.gameObject);
            epilogueManager.summaryAudioSource = Ui.Make<AudioSource>("SummaryMusic", epilogueManager.gameObject);
            epilogueManager.summaryAudioSource.clip = new AudioClip { name = "SummaryTheme" };
            epilogueManager.creditsAudioSource = Ui.Make<AudioSource>("CreditsMusic", epilogueManager.gameObject);
            epilogueManager.creditsAudioSource.clip = new AudioClip { name = "CreditsTheme" };
            // The music fade is 2, twice the fadeTime of 1 given to the dialogue UI and the
            // summary panel.
            epilogueManager.musicFadeTime = 2f;
            epilogueManager.dialogueUI = dialogueUI;
            epilogueManager.goBackToMainMenuText = Ui.Text("GoBackToMainMenuText", credits, "Press Escape to return to the main menu");
            epilogueManager.inGameMenu = IngameMenuBuilder.Build(canvas);

            // The fade's Animator is passed in, so the fade must be made first. The out list holds
            // the three hidden summary texts, which are handed to the dialogue UI at the end of
            // Build.
            SummaryPanel summaryPanel = Summary(canvas, epilogueManager, fade.GetComponent<Animator>(), out List<TextMeshProUGUI> summaryTexts);

            // The stock dialogue UI shared with the Prologue is built inside dialoguePanel, with
            // its continue button named ContinueEpilogue; the response panel comes back through
            // the out parameter.
            EpilogueDialogueUI epilogueDialogueUI = PrologueScene.StockDialogueUI<EpilogueDialogueUI>(dialoguePanel, "ContinueEpilogue", out GameObject responsePanel);
            epilogueDialogueUI.responsePanel = responsePanel;
            epilogueDialogueUI.epilogueManager = epilogueManager;
            epilogueDialogueUI.fade = fade;
            epilogueDialogueUI.fadeTime = 1f;
            epilogueDialogueUI.summaryPanel = summaryPanel;
            epilogueDialogueUI.backgroundImage = backgroundImage;
            epilogueDialogueUI.backgroundImages = backgroundImages;
            // The date header is made directly on the canvas, not inside the dialogue panel.
            epilogueDialogueUI.dateHeader = Ui.Text("DateHeader", canvas);
            epilogueDialogueUI.summaryTexts = summaryTexts;
        }

        /// <summary>
        /// The summary panel, its container shown by its Animator: the player's portrait and the presidential details,
        /// the tabs of the summary texts (filled by the summary conversation) and of the political compass, and Finish.
        /// </summary>
        static SummaryPanel Summary(GameObject canvas, EpilogueManager epilogueManager, Animator fade, out List<TextMeshProUGUI> summaryTexts)
        {
            // The container is created with the false flag under the panel. ShowHide wires the
            // panel's show/hide to it and returns the controller kept as
            // summaryAnimatorController.
            SummaryPanel summaryPanel = Ui.Make<SummaryPanel>("SummaryPanel", canvas);
            GameObject container = Ui.Make("SummaryContainer", summaryPanel.gameObject, false);
            summaryPanel.summaryAnimatorController = Ui.ShowHide(summaryPanel.gameObject, container);
            summaryPanel.epilogueManager = epilogueManager;
            summaryPanel.fade = fade;
            summaryPanel.fadeTime = 1f;
            // This scene gets its own customization manager. PlayerPortrait gives it the same
            // option lists as the month scene and places the five portrait layers in the summary
            // container.
            summaryPanel.characterCustomizationManager = Ui.Make<CharacterCustomizationManager>("CharacterCustomizationManager", canvas);
            MonthScene.PlayerPortrait(summaryPanel.characterCustomizationManager, container);
            summaryPanel.presidentialDetailsPanel = PresidentialDetails(container);
            // The tooltip manager and its tooltip text sit on the canvas, outside the summary
            // container.
            summaryPanel.tooltipManager = Ui.Make<TooltipManager>("TooltipManager", canvas);
            summaryPanel.tooltipManager.tooltip = Ui.Text("Tooltip", canvas).gameObject;
            summaryPanel.tooltipManager.tooltip.AddComponent<LayoutElement>();

            SummaryMenuPanel menu = Ui.Make<SummaryMenuPanel>("SummaryMenu", container);
            ToggleGroup group = menu.gameObject.AddComponent<ToggleGroup>();
            GameObject summaryTab = Ui.Make("SummaryTab", menu.gameObject);
            // There are exactly three summary texts, all deactivated at once, so none shows until
            // something turns it on.
            summaryTexts = new List<TextMeshProUGUI> { Ui.Text("SummaryText1", summaryTab), Ui.Text("SummaryText2", summaryTab), Ui.Text("SummaryText3", summaryTab) };
            summaryTexts.ForEach(text => text.gameObject.SetActive(false));
            // Only the compass tab is created with the false flag, matching the toggles below:
            // Summary starts on and Compass off. panels and toggles share one order, index 0 for
            // the summary and index 1 for the compass.
            GameObject compassTab = Ui.Make("CompassTab", menu.gameObject, false);
            summaryPanel.politicalCompass = Ui.Make<PoliticalCompass>("PoliticalCompass", compassTab);
            summaryPanel.politicalCompass.playerMarker = Ui.Make("PlayerMarker", summaryPanel.politicalCompass.gameObject).transform;
            menu.panels = new List<GameObject> { summaryTab, compassTab };
            menu.toggles = new List<GameObject> { Tab("Summary", menu, group, summaryTab, true), Tab("Compass", menu, group, compassTab, false) };

            // Finish calls FinishSummary on the summary panel.
            Ui.Button("Finish", container, "Finish", summaryPanel, "FinishSummary");
            return summaryPanel;
        }

        /// <summary>A tab's toggle in the summary menu's group, opening its panel.</summary>
        static GameObject Tab(string name, SummaryMenuPanel menu, ToggleGroup group, GameObject panel, bool isOn)
        {
            // The toggle is made with no target and no method, so its only persistent listener is
            // the OnTabChange added below, which receives the tab's panel as its argument.
            Toggle toggle = Ui.Toggle(name + "Toggle", menu.gameObject, null, null);
            toggle.gameObject.AddComponent<Animator>();
            // isOn is set before the listener exists, so setting the starting state here does not
            // call OnTabChange.
            toggle.isOn = isOn;
            toggle.group = group;
            toggle.onValueChanged.AddPersistentListener(menu, "OnTabChange", panel);
            return toggle.gameObject;
        }

        /// <summary>The presidential details: the texts it writes, and the sections it shows only for some endings.</summary>
        static PresidentialDetailsPanel PresidentialDetails(GameObject container)
        {
            PresidentialDetailsPanel details = Ui.Make<PresidentialDetailsPanel>("PresidentialDetails", container);
            GameObject panel = details.gameObject;
            details.officeTitleText = Ui.Text("OfficeTitle", panel);
            details.inOfficeText = Ui.Text("InOffice", panel);
            details.vicePresidentText2 = Ui.Text("VicePresident", panel);
            // The vice-president line starts deactivated, and so does the party line further down;
            // the succeeded-by and died sections are created with the false flag.
            details.vicePresidentText2.gameObject.SetActive(false);
            details.succeededBySection = Ui.Make("SucceededBySection", panel, false);
            details.succeededByText = Ui.Text("SucceededBy", details.succeededBySection);
            details.bornText = Ui.Text("Born", panel);
            details.diedSection = Ui.Make("DiedSection", panel, false);
            details.diedText = Ui.Text("Died", details.diedSection);
            details.politicalPartyText2 = Ui.Text("PoliticalParty", panel);
            details.politicalPartyText2.gameObject.SetActive(false);
            details.spouseText = Ui.Text("Spouse", panel);
            details.childrenText = Ui.Text("Children", panel, "Franc Rayne");
            details.almaMaterText = Ui.Text("AlmaMater", panel);
            return details;
        }
    }
}
