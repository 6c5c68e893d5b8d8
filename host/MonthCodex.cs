/*
 * Builds the month scene's journal and codex side panel, the news panel and the codex links from
 * other panels, storing each part in the fields of the components that use it. BuildRightPanel
 * makes eleven journal months and, for the codex, a main page of four category tabs with their
 * topics, an entry page, navigation and search, each list with its own entry template.
 * BuildNewsPanel hangs its pulse and listener on a given news button. ConnectCodex has to run
 * after these and after the other panels exist: it looks parts up again through the right panel
 * and the news button, and wires every text selector already under the canvas.
 */
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The month scene's right panel (the journal and the codex with its buttons), the news panel, and the buttons
    /// and links of the other panels that open a codex entry.
    /// </summary>
    public static partial class MonthScene
    {
        /// <summary>
        /// Runs parallel to codexTopics by index, and names derive from it: "History" gives tab
        /// "History", method "OpenHistoryPanel" and panel "HistoryPanel". The fixed indices 0 to 3
        /// further down assume this order.
        /// </summary>
        static readonly string[] codexCategories = { "Characters", "History", "Locations", "Organisations" };
        /// <summary>
        /// Topics of each category, matched by index, seven in all; Locations, at index 2, gets
        /// Cities and Countries.
        /// </summary>
        static readonly string[][] codexTopics = { new[] { "Cabinet" }, new[] { "Events" }, new[] { "Cities", "Countries" }, new[] { "Government", "Parties", "Companies" } };

        /// <summary>The right panel: its journal and codex buttons, and the two panels whose container it shows.</summary>
        static RightPanel BuildRightPanel(GameObject canvas, GameObject rightPanelButtonContainer, VariableManager variableManager)
        {
            RightPanel rightPanel = Ui.Make<RightPanel>("RightPanel", canvas);
            GameObject content = Ui.Make("RightPanelContent", rightPanel.gameObject, false);
            rightPanel.gameObject.AddComponent<Animator>().Switch("isHidden", content, false);
            rightPanel.rightPanelFade = Ui.Make<Animator>("RightPanelFade", rightPanel.gameObject).gameObject;
            // Both buttons go into the given button container, not under the right panel, and
            // their icons come back through out.
            rightPanel.journalButton = RightPanelButton("JournalButton", "Journal", rightPanelButtonContainer, rightPanel, "OpenJournalPanel", out rightPanel.journalIcon);
            rightPanel.codexButton = RightPanelButton("CodexButton", "Codex", rightPanelButtonContainer, rightPanel, "OpenCodexPanel", out rightPanel.codexIcon);

            JournalPanel journalPanel = Ui.Make<JournalPanel>("JournalPanel", rightPanel.gameObject);
            journalPanel.variableManager = variableManager;
            // Transform.Find looks for the child that RightPanelButton names "NotificationPulse";
            // under another name it returns null and this line throws.
            journalPanel.journalPanelNotificationPulse = rightPanel.journalButton.transform.Find("NotificationPulse").gameObject;
            rightPanel.journalPanel = journalPanel.gameObject;
            rightPanel.journalPanelContainer = Ui.Make("JournalPanelContainer", content, false);
            // Eleven months: month 3 becomes container "Month03" holding button "Turn03" labelled
            // "Month 3". Parents are added in month order, so index 0 is month 1.
            for (int turnNo = 1; turnNo <= 11; turnNo++)
            {
                GameObject month = Ui.Make("Month" + turnNo.ToString("00"), rightPanel.journalPanelContainer, false);
                // The button is made without a listener, because the JournalEntryParent it calls
                // is only added afterwards; the next line adds the listener.
                JournalEntryParent parent = Ui.Button("Turn" + turnNo.ToString("00"), month, "Month " + turnNo, null, null).gameObject.AddComponent<JournalEntryParent>();
                parent.GetComponent<Button>().onClick.AddPersistentListener(parent, "ToggleExpand");
                parent.journalPanel = journalPanel;
                parent.journalNotificationIcon = Ui.Make("NotificationIcon", parent.gameObject, false);
                parent.journalEntriesPanel = Ui.Make("JournalEntries", month, false);
                GameObject entries = Ui.Make<VerticalLayoutGroup>("Content", Ui.Make("Viewport", parent.journalEntriesPanel)).gameObject;
                parent.templateJournalEntry = Ui.Make("TemplateJournalEntry", entries, false);
                // ConnectCodex later links this text's selector to the codex.
                Selectable(Ui.Text("Text", parent.templateJournalEntry));
                Ui.Make("NotificationIcon", parent.templateJournalEntry, false);
                journalPanel.journalEntryParents.Add(parent.gameObject);
            }

            CodexPanel codexPanel = Ui.Make<CodexPanel>("CodexPanel", rightPanel.gameObject);
            codexPanel.variableManager = variableManager;
            codexPanel.rightPanel = rightPanel;
            codexPanel.codexPanelNotificationPulse = rightPanel.codexButton.transform.Find("NotificationPulse").gameObject;
            rightPanel.codexPanel = codexPanel.gameObject;
            // The same container is stored on both the right panel and the codex panel.
            rightPanel.codexPanelContainer = codexPanel.codexPanelContainer = Ui.Make("CodexPanelContainer", content, false);
            CodexMain codexMain = Ui.Make<CodexMain>("CodexMain", codexPanel.codexPanelContainer);
            codexMain.codexPanel = codexPanel;
            codexMain.variableManager = variableManager;
            codexPanel.codexMain = codexMain.gameObject;
            codexPanel.codexEntryImages = codexPanel.gameObject.AddComponent<CodexEntryImages>();
            // Navigation lives on the codex panel's own object, and its three buttons call its
            // Home, Back and Forward methods.
            CodexPanelNavigation navigation = codexPanel.codexPanelNavigation = codexPanel.gameObject.AddComponent<CodexPanelNavigation>();
            navigation.codexPanel = codexPanel;
            navigation.homeButton = Ui.Button("CodexHome", codexPanel.codexPanelContainer, "Home", navigation, "HomeButton");
            navigation.backButton = Ui.Button("CodexBack", codexPanel.codexPanelContainer, "Back", navigation, "BackButton");
            navigation.forwardButton = Ui.Button("CodexForward", codexPanel.codexPanelContainer, "Forward", navigation, "ForwardButton");

            // The main page: the search bar, the category tabs, the categories with their topics, the search results.
            TMP_InputField searchField = Ui.Make<TMP_InputField>("CodexSearchBar", codexMain.gameObject);
            CodexSearchBar searchBar = codexPanel.codexSearchBar = searchField.gameObject.AddComponent<CodexSearchBar>();
            // Every change of the search text calls the search bar, and Clear calls
            // HideSearchResults.
            searchField.onValueChanged.AddPersistentListener(searchBar, "OnValueChanged");
            searchBar.codexPanel = codexPanel;
            searchBar.inputField = searchField;
            searchBar.clearSearchButton = Ui.Button("ClearSearch", codexMain.gameObject, "Clear", searchBar, "HideSearchResults", false).gameObject;
            searchBar.tabButtonsPanel = Ui.Make("CodexTabs", codexMain.gameObject);
            searchBar.categories = Ui.Make("CodexCategories", codexMain.gameObject);
            searchBar.searchResults = Ui.Make("SearchResults", codexMain.gameObject, false);
            // Search results get their own entry template, separate from each topic's.
            searchBar.templateCodexEntry = CodexEntryButton(searchBar.searchResults, codexMain, codexPanel);
            GameObject[] categoryPanels = new GameObject[codexCategories.Length];
            for (int i = 0; i < codexCategories.Length; i++)
            {
                // Index 2, for example, makes tab "Locations", which calls OpenLocationsPanel on
                // CodexMain, and panel "LocationsPanel".
                Button tab = Ui.Button(codexCategories[i], searchBar.tabButtonsPanel, codexCategories[i], codexMain, "Open" + codexCategories[i] + "Panel");
                Ui.Make<Animator>("NotificationPulse", tab.gameObject, false);
                codexPanel.codexCategoryTabButtons.Add(tab.gameObject);
                // Only Characters, where i == 0, is made with true.
                categoryPanels[i] = Ui.Make(codexCategories[i] + "Panel", searchBar.categories, i == 0);
                foreach (string topicName in codexTopics[i])
                {
                    // As with the journal months, the button is made without a listener and then
                    // pointed at its own CodexEntryParent's ToggleExpand.
                    CodexEntryParent topic = Ui.Button(topicName, categoryPanels[i], topicName, null, null, false).gameObject.AddComponent<CodexEntryParent>();
                    topic.GetComponent<Button>().onClick.AddPersistentListener(topic, "ToggleExpand");
                    topic.codexMain = codexMain;
                    topic.codexTopicNotificationIcon = Ui.Make("NotificationIcon", topic.gameObject, false);
                    topic.codexEntriesPanel = Ui.Make(topicName + "Entries", categoryPanels[i], false);
                    // Each topic's entries panel is given width 100 and height 0.
                    topic.codexEntriesPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 0);
                    topic.templateCodexEntry = CodexEntryButton(topic.codexEntriesPanel, codexMain, codexPanel);
                    // Topic objects are collected in category, then topic, order: Cabinet, Events,
                    // Cities, Countries, Government, Parties, Companies.
                    codexPanel.codexTopicGameObjects.Add(topic.gameObject);
                }
            }
            // These fixed indices match codexCategories' order; reordering that array would hand
            // panels, images and icons to the wrong category.
            codexMain.charactersPanel = categoryPanels[0];
            codexMain.historyPanel = categoryPanels[1];
            codexMain.locationsPanel = categoryPanels[2];
            codexMain.organisationsPanel = categoryPanels[3];
            codexMain.charactersButtonImage = codexPanel.codexCategoryTabButtons[0].GetComponent<Image>();
            codexMain.historyButtonImage = codexPanel.codexCategoryTabButtons[1].GetComponent<Image>();
            codexMain.locationsButtonImage = codexPanel.codexCategoryTabButtons[2].GetComponent<Image>();
            codexMain.organisationsButtonImage = codexPanel.codexCategoryTabButtons[3].GetComponent<Image>();
            codexMain.charactersButtonIcon = Ui.Make<Image>("Icon", codexMain.charactersButtonImage.gameObject);
            codexMain.historyButtonIcon = Ui.Make<Image>("Icon", codexMain.historyButtonImage.gameObject);
            codexMain.locationsButtonIcon = Ui.Make<Image>("Icon", codexMain.locationsButtonImage.gameObject);
            codexMain.organisationsButtonIcon = Ui.Make<Image>("Icon", codexMain.organisationsButtonImage.gameObject);

            // The entry page, which the codex panel's Animator slides in over the main page.
            CodexEntryPanel codexEntryPanel = codexMain.codexEntryPanel = Ui.Make<CodexEntryPanel>("CodexEntryPanel", codexPanel.codexPanelContainer, false);
            codexEntryPanel.codexPanel = codexPanel;
            codexEntryPanel.codexEntryImages = codexPanel.codexEntryImages;
            codexEntryPanel.variableManager = variableManager;
            codexEntryPanel.scrollRect = codexEntryPanel.gameObject.AddComponent<ScrollRect>();
            codexEntryPanel.title = Ui.Text("CodexEntryTitle", codexEntryPanel.gameObject).gameObject;
            codexEntryPanel.image = Ui.Make<Image>("CodexEntryImage", codexEntryPanel.gameObject).gameObject;
            codexEntryPanel.description = Selectable(Ui.Text("CodexEntryDescription", codexEntryPanel.gameObject)).gameObject;
            codexEntryPanel.goToLocationButton = Ui.Button("GoToLocation", codexEntryPanel.gameObject, "Go to location", codexEntryPanel, "GoToLocation").gameObject;
            Animator pages = codexPanel.gameObject.AddComponent<Animator>();
            // Each trigger gives the two pages opposite flags. SwitchRight and InstantRight give
            // the entry page true and the main page false; the Left pair does the reverse.
            foreach (string trigger in new[] { "SwitchRight", "InstantRight", "SwitchLeft", "InstantLeft" })
            {
                pages.Switch(trigger, codexEntryPanel.gameObject, trigger.EndsWith("Right"));
                pages.Switch(trigger, codexMain.gameObject, trigger.EndsWith("Left"));
            }
            return rightPanel;
        }

        /// <summary>A journal or codex button of the right panel, with its icon and its notification pulse.</summary>
        static GameObject RightPanelButton(string name, string label, GameObject parent, RightPanel rightPanel, string method, out Image icon)
        {
            GameObject button = Ui.Button(name, parent, label, rightPanel, method).gameObject;
            icon = Ui.Make<Image>("Icon", button);
            // This is the child that BuildRightPanel later finds by name for the notification
            // pulse.
            Ui.Make<Animator>("NotificationPulse", button, false);
            return button;
        }

        /// <summary>The template of a codex entry button of a topic or of the search results.</summary>
        static GameObject CodexEntryButton(GameObject parent, CodexMain codexMain, CodexPanel codexPanel)
        {
            // Every parent's template has the same name, TemplateCodexEntry, but each call makes a
            // separate template.
            Button button = Ui.Button("TemplateCodexEntry", parent, "", null, null, false);
            TemplateCodexEntry entry = button.gameObject.AddComponent<TemplateCodexEntry>();
            // The click goes to the entry's own TemplateCodexEntry, which gets its codex
            // references next.
            button.onClick.AddPersistentListener(entry, "GoToCodexEntry");
            entry.codexMain = codexMain;
            entry.codexPanel = codexPanel;
            Ui.Make("NotificationIcon", entry.gameObject, false);
            return entry.gameObject;
        }

        /// <summary>The news panel, opened by the news button, with the template of a news item.</summary>
        static NewsPanel BuildNewsPanel(GameObject canvas, GameObject newsButton, VariableManager variableManager)
        {
            NewsPanel newsPanel = Ui.Make<NewsPanel>("NewsPanel", canvas);
            newsPanel.variableManager = variableManager;
            // The pulse is a child of the news button; ConnectCodex recovers the button as the
            // pulse's parent.
            newsPanel.newsPanelNotificationPulse = Ui.Make<Animator>("NewsPulse", newsButton, false).gameObject;
            // A Button is added to the news button here, and its click opens the news panel.
            newsButton.AddComponent<Button>().onClick.AddPersistentListener(newsPanel, "OpenNewsPanel");
            GameObject container = Ui.Make("NewsPanelContainer", newsPanel.gameObject, false);
            Ui.ShowHide(newsPanel.gameObject, container);
            Ui.Button("CloseNews", container, "Close", newsPanel, "CloseNewsPanel");
            newsPanel.templateNewsItem = Ui.Make("TemplateNewsItem", container, false);
            // Name, date and source are plain texts; only the description gets a selector.
            foreach (string part in new[] { "NewsName", "NewsDate", "NewsSource" }) Ui.Text(part, newsPanel.templateNewsItem);
            Selectable(Ui.Text("NewsDescription", newsPanel.templateNewsItem));
            return newsPanel;
        }

        /// <summary>
        /// Returns the same text so the call can wrap the one that made it. ConnectCodex later
        /// wires each selector added here.
        /// </summary>
        static TextMeshProUGUI Selectable(TextMeshProUGUI text)
        {
            text.gameObject.AddComponent<TMP_TextSelector_B>();
            return text;
        }

        /// <summary>
        /// The links to the codex from the rest of the scene: the hotkeys, the keyword links of the texts, the codex
        /// buttons of the conversant portraits, the continue bar, the information panels and the companies; the notepad's notes.
        /// </summary>
        static void ConnectCodex(GameObject canvas, RightPanel rightPanel, NewsPanel newsPanel, InputManager inputManager, ConversationLogUI conversationLogUI, ConversantInfoPanel conversantInfoPanel, ContinueDialoguePanel continueDialoguePanel, CityInformationPanel cityInformationPanel, CountryInformationPanel countryInformationPanel)
        {
            // The components are recovered from the GameObjects that BuildRightPanel stored.
            CodexPanel codexPanel = rightPanel.codexPanel.GetComponent<CodexPanel>();
            CodexMain codexMain = codexPanel.codexMain.GetComponent<CodexMain>();
            codexPanel.newsPanel = newsPanel;
            rightPanel.journalPanel.GetComponent<JournalPanel>().conversationLogUI = conversationLogUI;
            codexMain.codexEntryPanel.conversationLogUI = conversationLogUI.gameObject;
            codexMain.codexEntryPanel.inputManager = inputManager;
            inputManager.journalButton = rightPanel.journalButton.GetComponent<Button>();
            inputManager.codexButton = rightPanel.codexButton.GetComponent<Button>();
            // The news button is found as the parent of its pulse, which BuildNewsPanel placed
            // directly under it.
            inputManager.newsButton = newsPanel.newsPanelNotificationPulse.transform.parent.GetComponent<Button>();
            // The notepad saves on every change of its text.
            inputManager.notepadPanel.notepadInputField.onValueChanged.AddPersistentListener(inputManager.notepadPanel, "SaveNotes");
            // Passing true includes selectors on inactive objects; selectors added after this call
            // are not wired.
            foreach (TMP_TextSelector_B selector in canvas.GetComponentsInChildren<TMP_TextSelector_B>(true))
            {
                selector.rightPanel = rightPanel;
                selector.codexMain = codexMain;
                selector.codexPanel = codexPanel;
            }
            // The portrait gets a new Button, whose click shows the conversant's codex entry.
            conversantInfoPanel.portrait.AddComponent<Button>().onClick.AddPersistentListener(conversantInfoPanel, "ShowCodexEntry");
            // The Codex button goes beside the continue button, under the same parent.
            Ui.Button("ContinueCodexButton", continueDialoguePanel.button.transform.parent.gameObject, "Codex", continueDialoguePanel, "GoToCodexEntry");
            Ui.Button("CityCodexButton", cityInformationPanel.cityInformationContainer, "Codex", cityInformationPanel, "GoToCodexEntryPage");
            Ui.Button("CountryCodexButton", countryInformationPanel.countryInformationContainer, "Codex", countryInformationPanel, "GoToCodexEntryPage");
            Wire(inputManager.privatisationNationalisationPanel, rightPanel, codexMain, codexPanel);
            // Chained assignments give the city and country panels the same references; the
            // codexPanel field takes the GameObject, not the component.
            cityInformationPanel.rightPanel = countryInformationPanel.rightPanel = rightPanel;
            cityInformationPanel.codexMain = countryInformationPanel.codexMain = codexMain;
            cityInformationPanel.codexPanel = countryInformationPanel.codexPanel = codexPanel.gameObject;
        }
    }
}
