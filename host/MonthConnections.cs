/*
 * Builds two parts of the month scene from objects that already exist. The construction panel
 * takes the variable manager, scene loader and token manager, plus an inactive template holding a
 * slider and a name. The political connections panel is found through the canvas and the
 * InputManager, then given its tabs, its cabinet members and the legislative seat counts. Two
 * condition entries are added: a CharacterUpdate that fills the vacant transport ministry, and a
 * SeatUpdate that changes the chamber. The RightPanel and NotificationPanel must already be under
 * the canvas, and the connections panel must already carry an Animator, before Connections runs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The construction sliders over the cities, and the political connections panel: its tabs, the cabinet and the
    /// seats of the legislative that the conditions of the month update, and the portraits that open codex entries.
    /// </summary>
    public static partial class MonthScene
    {
        /// <summary>Builds both panels around the month's objects (reached from the InputManager and the SceneLoader).</summary>
        static void Connections(GameObject canvas, InputManager inputManager, SceneLoader sceneLoader, PoliticalConnectionsPanel politicalConnectionsPanel)
        {
            ConstructionPanel constructionPanel = Ui.Make<ConstructionPanel>("ConstructionPanel", canvas);
            // The construction panel reaches the variable manager through sceneLoader.turnManager,
            // so the turn manager must already be set on the loader.
            constructionPanel.variableManager = sceneLoader.turnManager.variableManager;
            constructionPanel.sceneLoader = sceneLoader;
            constructionPanel.tokenManager = inputManager.tokenManager;
            // The template is created with the false flag; its slider and name text are made as
            // its children.
            TemplateConstruction templateConstruction = Ui.Make<TemplateConstruction>("TemplateConstruction", constructionPanel.gameObject, false);
            templateConstruction.mainCamera = inputManager.mainCamera;
            templateConstruction.offsetY = 5;
            Ui.Make<Slider>("ConstructionSlider", templateConstruction.gameObject);
            Ui.Text("ConstructionName", templateConstruction.gameObject);
            constructionPanel.templateConstruction = templateConstruction.gameObject;

            // The true argument makes the search include inactive children. If no RightPanel
            // exists yet under the canvas, rightPanel is null and the next line throws.
            RightPanel rightPanel = canvas.GetComponentInChildren<RightPanel>(true);
            CodexPanel codexPanel = rightPanel.codexPanel.GetComponent<CodexPanel>();
            Wire(politicalConnectionsPanel, canvas.GetComponentInChildren<NotificationPanel>(true), rightPanel, codexPanel, codexPanel.codexMain.GetComponent<CodexMain>(), sceneLoader);
            politicalConnectionsPanel.notificationPanelNotificationPulse = Ui.Make<Animator>("NotificationPulse", inputManager.connectionsButton.gameObject, false).gameObject;
            GameObject container = inputManager.politicalConnectionsPanelContainer;
            politicalConnectionsPanel.politicalConnectionsPanelContainer = container;
            // GetComponent<Animator>() assumes the panel already has an Animator; its Close entry
            // switches the container off.
            politicalConnectionsPanel.GetComponent<Animator>().Switch("Close", container, false);
            Ui.Button("CloseConnections", container, "Close", politicalConnectionsPanel, "ClosePoliticalConnectionsPanel");

            // The tabs: one toggle a category, each with its labels and notification icon, switching its panel.
            politicalConnectionsPanel.tabsPanel = Ui.Make("Tabs", container);
            // All four tab toggles join this one ToggleGroup.
            politicalConnectionsPanel.tabs = politicalConnectionsPanel.tabsPanel.AddComponent<ToggleGroup>();
            // Only the cabinet panel is created active. Tab reads each panel's activeSelf, so the
            // Cabinet toggle starts on and the other three start off.
            politicalConnectionsPanel.cabinetPanel = Ui.Make("CabinetPanel", container);
            politicalConnectionsPanel.factionsPanel = Ui.Make("FactionsPanel", container, false);
            politicalConnectionsPanel.legislativePanel = Ui.Make("LegislativePanel", container, false);
            politicalConnectionsPanel.judiciaryPanel = Ui.Make("JudiciaryPanel", container, false);
            // Each out argument writes the tab's notification icon straight into the panel's
            // matching field.
            politicalConnectionsPanel.cabinetPanelToggle = Tab("Cabinet", politicalConnectionsPanel, politicalConnectionsPanel.cabinetPanel, out politicalConnectionsPanel.cabinetPanelToggleNotificationIcon);
            politicalConnectionsPanel.factionsPanelToggle = Tab("Factions", politicalConnectionsPanel, politicalConnectionsPanel.factionsPanel, out politicalConnectionsPanel.factionsPanelToggleNotificationIcon);
            politicalConnectionsPanel.legislativePanelToggle = Tab("Legislative", politicalConnectionsPanel, politicalConnectionsPanel.legislativePanel, out politicalConnectionsPanel.legislativePanelToggleNotificationIcon);
            politicalConnectionsPanel.judiciaryPanelToggle = Tab("Judiciary", politicalConnectionsPanel, politicalConnectionsPanel.judiciaryPanel, out politicalConnectionsPanel.judiciaryPanelToggleNotificationIcon);

            // The cabinet: the chief of staff, and a vacant ministry that a minister takes once his condition holds.
            Member("ChiefOfStaff", politicalConnectionsPanel, "Portraits/PetrVectern", "Petr Vectern", "Chief of Staff", "Petr Vectern");
            // The ministry starts vacant. Once PoliticsVar.Turn02_TransportMinister holds, this
            // update supplies the new portrait, name, post and codex entry.
            CharacterUpdate transportMinister = new CharacterUpdate
            {
                conditionVariable = "PoliticsVar.Turn02_TransportMinister",
                updatedSprite = new Sprite { name = "Portraits/LucianGalade" },
                updatedTitle = "Lucian Galade",
                updatedSubtitle = "Minister of Transport",
                codexEntryName = "Lucian Galade",
                politicalConnectionsCategory = PoliticalConnectionsCategory.CabinetPanel,
            };
            // The vacant member is given an empty codex entry name, so the entry only arrives with
            // the update.
            transportMinister.portraitButton = Member("TransportMinister", politicalConnectionsPanel, "Vacant", "Vacant", "Minister of Transport", "");
            transportMinister.imageToUpdate = transportMinister.portraitButton.GetComponent<Image>();
            // The lookup relies on Member making the portrait a child of the member object, with
            // siblings named exactly Title and Subtitle. Renaming either in Member makes Find
            // return null, and GetComponent then throws.
            transportMinister.titleToUpdate = transportMinister.portraitButton.transform.parent.Find("Title").GetComponent<TextMeshProUGUI>();
            transportMinister.subtitleToUpdate = transportMinister.portraitButton.transform.parent.Find("Subtitle").GetComponent<TextMeshProUGUI>();
            politicalConnectionsPanel.characterUpdates.Add(transportMinister);

            // The legislative: the chamber and the seats of the two sides, which the seat update changes.
            politicalConnectionsPanel.seatUpdates.Add(new SeatUpdate
            {
                conditionVariable = "PoliticsVar.Turn02_SeatsChanged",
                updatedSprite = new Sprite { name = "ChamberSplit" },
                countToUpdate1 = "28",
                countToUpdate2 = "22",
                imageToUpdate = Picture("Chamber", politicalConnectionsPanel.legislativePanel).GetComponent<Image>(),
                countToUpdate1Object = Ui.Text("NationalPartySeats", politicalConnectionsPanel.legislativePanel, "32"),
                countToUpdate2Object = Ui.Text("OppositionSeats", politicalConnectionsPanel.legislativePanel, "18"),
                politicalConnectionsCategory = PoliticalConnectionsCategory.LegislativePanel,
            });
        }

        /// <summary>A tab toggle of the panel's toggle group, whose change opens its category's panel.</summary>
        static GameObject Tab(string category, PoliticalConnectionsPanel politicalConnectionsPanel, GameObject panel, out GameObject notificationIcon)
        {
            Toggle toggle = Ui.Toggle(category + "Tab", politicalConnectionsPanel.tabsPanel, null, null);
            toggle.group = politicalConnectionsPanel.tabs;
            // The toggle's state and which label shows both follow the panel's current activeSelf.
            // An active panel gives isOn true and shows ClickedLabel; an inactive one shows Label.
            toggle.isOn = panel.activeSelf;
            Ui.Text("ClickedLabel", toggle.gameObject, category).gameObject.SetActive(panel.activeSelf);
            Ui.Text("Label", toggle.gameObject, category).gameObject.SetActive(!panel.activeSelf);
            notificationIcon = Picture("NotificationIcon", toggle.gameObject, false);
            // OnTabChange receives this tab's panel as its argument.
            toggle.onValueChanged.AddPersistentListener(politicalConnectionsPanel, "OnTabChange", panel);
            return toggle.gameObject;
        }

        /// <summary>A cabinet member: the portrait, a button that opens the member's codex entry, the name and the post.</summary>
        static PortraitButton Member(string name, PoliticalConnectionsPanel politicalConnectionsPanel, string portrait, string title, string subtitle, string codexEntryName)
        {
            GameObject member = Ui.Make(name, politicalConnectionsPanel.cabinetPanel);
            PortraitButton portraitButton = Picture(name + "Portrait", member).AddComponent<PortraitButton>();
            // This renames the Sprite that Picture gave the Image; no new sprite is assigned. If
            // Picture left the Image without a sprite, this line throws.
            portraitButton.GetComponent<Image>().sprite.name = portrait;
            portraitButton.codexEntryName = codexEntryName;
            portraitButton.politicalConnectionsPanel = politicalConnectionsPanel;
            // The portrait's click calls the PortraitButton's own OnClick, which carries
            // codexEntryName and the panel set just above.
            portraitButton.gameObject.AddComponent<Button>().onClick.AddPersistentListener(portraitButton, "OnClick");
            Ui.Text("Title", member, title);
            Ui.Text("Subtitle", member, subtitle);
            return portraitButton;
        }
    }
}
