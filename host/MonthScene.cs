/*
 * Builds a month scene in code by creating each object, adding its components and setting the
 * fields that its scripts read, so no serialized scene is needed. Build runs top to bottom: the
 * managers first, then city and country tokens under an inactive container, the canvas with the
 * HUD and the panels, the conversation UI, the inactive Dialogue Manager, and the input, loading
 * and turn-start objects. Most links are plain field assignments made once the objects on both
 * sides exist, which is why several panels get their conversation log or input manager late. The
 * last step adds a click sound to every button under the canvas, so it must stay after all UI
 * creation.
 */
using System.Collections.Generic;
using Greyman;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The objects of a month scene (build index 4..14), made in the order their Awake and Start run: the managers
    /// first, then the map tokens, the Dialogue Manager and the panels of the HUD, with the names, tags and
    /// Inspector values their scripts use.
    /// </summary>
    public static partial class MonthScene
    {
        /// <summary>
        /// These names become the token GameObjects' names. Each city gets a Token, and
        /// CityInformation later gives each token an ambience clip named after it, such as
        /// "LachavenAmbience".
        /// </summary>
        static readonly string[] cities = { "Lachaven", "Holsord" };
        /// <summary>
        /// Also read by CountryInformation, which builds field names from them: "Rumburg" becomes
        /// rumburgBanner, rumburgAvatar and rumburgBackdrop. A new country needs those three fields
        /// on CountryInformationPanel, or GetField returns null and SetValue throws.
        /// </summary>
        static readonly string[] countries = { "Rumburg", "Wehlen" };

        /// <summary>
        /// turnNo is stored on the turn manager and also passed to Map, so one value drives both
        /// the turn logic and the map built for that month.
        /// </summary>
        public static void Build(int turnNo)
        {
            // The variable and turn managers point at each other, so both are made before either
            // is wired.
            VariableManager variableManager = Ui.Make<VariableManager>("VariableManager");
            TurnManager turnManager = Ui.Make<TurnManager>("TurnManager");
            variableManager.turnManager = turnManager;
            turnManager.turnNo = turnNo;
            turnManager.variableManager = variableManager;
            // This is the only game-end variable this builder sets. It holds one entry.
            turnManager.gameEndVariables = new List<string> { "GameCondition.Turn02_Resignation" };
            VariableUpdateManager variableUpdateManager = Ui.Make<VariableUpdateManager>("VariableUpdateManager");
            turnManager.variableUpdateManager = variableUpdateManager;
            Ui.Make<SceneAttributes>("SceneAttributes");
            Ui.Make<EventSystem>("EventSystem");
            Ui.Make<BoxCollider>("Map");

            // Audio hands back the sound effect manager through its out parameter. That manager is
            // later shared by the notification panel, the city information clips, the input
            // manager, the scene loader and every button's click sound.
            AudioManager audioManager = Audio(out SoundEffectManager soundEffectManager);
            turnManager.audioManager = audioManager;

            AchievementsManager achievementsManager = Ui.Make<AchievementsManager>("AchievementsManager");
            // The Steam achievements component sits on the same GameObject as the achievements
            // manager that holds it.
            achievementsManager.steamAchievementsManager = achievementsManager.gameObject.AddComponent<SteamAchievementsManager>();
            turnManager.achievementsManager = achievementsManager;
            ConversantsManager conversantsManager = Ui.Make<ConversantsManager>("ConversantsManager");
            conversantsManager.variableManager = variableManager;

            CameraController cameraController = Ui.Make<CameraController>("MainCamera");
            Camera mainCamera = cameraController.gameObject.AddComponent<Camera>();
            // Chained assignment: zoom and zoomMax both become 100, so the camera starts at its
            // maximum. Lines below give zoomMin and tokenZoomMin the same value, 40.
            cameraController.zoom = cameraController.zoomMax = 100;
            cameraController.zoomMin = cameraController.tokenZoomMin = 40;
            cameraController.zoomSpeed = 30;
            cameraController.moveSpeed = 200;

            // The map: each token loads its data and conditions when the token container is activated.
            TokenManager tokenManager = Ui.Make<TokenManager>("TokenManager");
            turnManager.tokenManager = tokenManager;
            variableUpdateManager.tokenManager = tokenManager;
            // There are two indicator managers, one for tokens in general and one for
            // conversations. Each is one component shared by all four tokens. Both start inactive
            // and are later handed to the scene loader, and the first also goes to OnTurnStart.
            GameObject offScreenIndicatorManager = Ui.Make("OffScreenIndicatorManager", null, false);
            OffScreenIndicator offScreenIndicator = offScreenIndicatorManager.AddComponent<OffScreenIndicator>();
            GameObject conversationOffScreenIndicatorManager = Ui.Make("ConversationOffScreenIndicatorManager", null, false);
            OffScreenIndicator conversationOffScreenIndicator = conversationOffScreenIndicatorManager.AddComponent<OffScreenIndicator>();
            // Fresh lists are made here. Cities are added before countries, so allTokens ends up
            // as Lachaven, Holsord, Rumburg, Wehlen, while each kind also goes into its own list.
            tokenManager.tokenContainer = Ui.Make("Tokens", null, false);
            tokenManager.allTokens = new List<GameObject>();
            tokenManager.cityTokens = new List<GameObject>();
            tokenManager.countryTokens = new List<GameObject>();
            foreach (string city in cities)
            {
                GameObject token = Ui.Make(city, tokenManager.tokenContainer);
                // Unity only accepts tags defined in the project's tag list. "Token" marks cities
                // here and "CountryToken" marks countries below.
                token.tag = "Token";
                token.AddComponent<BoxCollider>();
                token.AddComponent<Animator>();
                // CityInformation tells cities from countries by whether a Token component is
                // present. Any token without one must have a CountryToken, or its else branch
                // dereferences null.
                Token cityToken = token.AddComponent<Token>();
                cityToken.variableManager = variableManager;
                cityToken.offScreenIndicator = offScreenIndicator;
                cityToken.conversationOffScreenIndicator = conversationOffScreenIndicator;
                // Cities get conversation, decision and bill conditions. Countries below get only
                // a country conversation condition.
                token.AddComponent<ConversationCondition>();
                token.AddComponent<DecisionCondition>();
                token.AddComponent<BillCondition>();
                tokenManager.cityTokens.Add(token);
                tokenManager.allTokens.Add(token);
            }
            foreach (string country in countries)
            {
                GameObject token = Ui.Make(country, tokenManager.tokenContainer);
                token.tag = "CountryToken";
                token.AddComponent<BoxCollider>();
                token.AddComponent<Animator>();
                CountryToken countryToken = token.AddComponent<CountryToken>();
                countryToken.variableManager = variableManager;
                countryToken.offScreenIndicator = offScreenIndicator;
                countryToken.conversationOffScreenIndicator = conversationOffScreenIndicator;
                token.AddComponent<CountryConversationCondition>();
                tokenManager.countryTokens.Add(token);
                tokenManager.allTokens.Add(token);
            }

            GameObject canvas = Ui.Make("Canvas");
            GrainEffect grainEffect = Ui.Make<GrainEffect>("GrainEffect", canvas);
            // The Grain child is created inactive and handed with its parent to Ui.ShowHide. The
            // notification, stats and continue bar follow the same pattern.
            Ui.ShowHide(grainEffect.gameObject, Ui.Make("Grain", grainEffect.gameObject, false));
            NotificationPanel notificationPanel = Ui.Make<NotificationPanel>("NotificationPanel", canvas);
            GameObject notification = Ui.Make("Notification", notificationPanel.gameObject, false);
            Ui.ShowHide(notificationPanel.gameObject, notification);
            notificationPanel.notificationTitle = Ui.Text("NotificationTitle", notification);
            notificationPanel.notificationText = Ui.Text("NotificationText", notification);
            notificationPanel.soundEffectManager = soundEffectManager;
            TooltipManager tooltipManager = Ui.Make<TooltipManager>("TooltipManager", canvas);
            // The tooltip is a plain text object placed directly on the canvas and owned by the
            // tooltip manager.
            tooltipManager.tooltip = Ui.Text("Tooltip", canvas).gameObject;

            // The HUD that OnTurnStart brings in.
            TopLeftPanel topLeftPanel = Ui.Make<TopLeftPanel>("TopLeftPanel", canvas);
            GameObject stats = Ui.Make("Stats", topLeftPanel.gameObject, false);
            Ui.ShowHide(topLeftPanel.gameObject, stats);
            topLeftPanel.budgetText = Ui.Text("Budget", stats);
            // This container is passed to BuildRightPanel and later to both the scene loader and
            // OnTurnStart.
            GameObject rightPanelButtonContainer = Ui.Make<Animator>("RightPanelButtons", canvas).gameObject;
            BottomLeftPanel bottomLeftPanel = Ui.Make<BottomLeftPanel>("BottomLeftPanel", canvas);
            bottomLeftPanel.gameObject.AddComponent<Animator>();
            NotepadPanel notepadPanel = Ui.Make<NotepadPanel>("NotepadPanel", canvas);
            notepadPanel.gameObject.AddComponent<Animator>();
            notepadPanel.notepadInputField = Ui.Make<TMP_InputField>("NotepadText", notepadPanel.gameObject);
            GameObject newsButton = Ui.Make<Animator>("NewsButton", canvas).gameObject;
            // The map scroller has no parent and starts inactive. OnTurnStart receives its
            // GameObject, and it gets its input manager only after the InputManager exists.
            MapScroller mapScroller = Ui.Make<MapScroller>("MapScroller", null, false);
            CharacterCustomizationManager characterCustomizationManager = Ui.Make<CharacterCustomizationManager>("CharacterCustomizationManager", canvas);

            // The other panels: present, closed, as the dialogue panel closes them when it opens.
            RightPanel rightPanel = BuildRightPanel(canvas, rightPanelButtonContainer, variableManager);
            // The codex, its main page and the journal are reached through GetComponent on
            // GameObject fields of the right panel. BuildRightPanel must therefore have added
            // those components.
            CodexPanel codexPanel = rightPanel.codexPanel.GetComponent<CodexPanel>();
            CodexMain codexMain = codexPanel.codexMain.GetComponent<CodexMain>();
            JournalPanel journalPanel = rightPanel.journalPanel.GetComponent<JournalPanel>();
            NewsPanel newsPanel = BuildNewsPanel(canvas, newsButton, variableManager);
            // The arguments after the canvas form the managers array that Overview passes to Wire.
            OverviewPanel overviewPanel = Overview(canvas, variableManager, notificationPanel, tokenManager, cameraController);
            PoliticalConnectionsPanel politicalConnectionsPanel = Ui.Make<PoliticalConnectionsPanel>("PoliticalConnectionsPanel", canvas);
            politicalConnectionsPanel.gameObject.AddComponent<Animator>();
            politicalConnectionsPanel.variableManager = variableManager;
            politicalConnectionsPanel.tokenManager = tokenManager;
            // Reports returns the city report panel and gives back the country report panel
            // through out. Both receive the same four managers.
            ReportPanel reportPanel = Reports(canvas, out CountryReportPanel countryReportPanel, variableManager, turnManager, tokenManager, cameraController);
            CityHubPanel cityHubPanel = Ui.Make<CityHubPanel>("CityHubPanel", canvas);
            CountryHubPanel countryHubPanel = Ui.Make<CountryHubPanel>("CountryHubPanel", canvas);
            // This must come after the token loops, because CityInformation walks
            // tokenManager.allTokens to create one clip per token. The token and sound managers
            // are named parameters, and the other two go to Wire.
            CityInformationPanel cityInformationPanel = CityInformation(canvas, tokenManager, soundEffectManager, variableManager, cameraController);
            // CountryInformation takes only the canvas and a params array, so all four managers
            // here, including the token and sound effect managers, land in that array and reach
            // Wire together.
            CountryInformationPanel countryInformationPanel = CountryInformation(canvas, tokenManager, soundEffectManager, variableManager, cameraController);
            Decisions(canvas, out BillPanel billPanel, out DecisionPanel decisionPanel, out ContinueBillPanel continueBillPanel, out ContinueDecisionPanel continueDecisionPanel);
            Policies(canvas, out BudgetPanel budgetPanel, out PresidentialPowersPanel presidentialPowersPanel, out PrivatisationNationalisationPanel privatisationNationalisationPanel,
                out ConstitutionalChangesPanel reformistPanel, out ConstitutionalChangesPanel dictatorPanel, out EmergencyActPanel emergencyActPanel);
            CustomizationPanel customizationPanel = Customization(canvas, characterCustomizationManager, stats);
            PromisesPanel promisesPanel = Promises(canvas);
            // The customization panel and the promises panel link one way here. The promises panel
            // gets its OnTurnStart once that object exists.
            customizationPanel.promisesPanel = promisesPanel;
            IngameMenu inGameMenu = IngameMenuBuilder.Build(canvas);
            DebugConsolePanel debugConsolePanel = DebugConsole(canvas);

            // The conversation: the dialogue panel in the centre, the continue bar, the portraits.
            DialoguePanel dialoguePanel = Ui.Make<DialoguePanel>("CenterPanel", canvas);
            GameObject dialogueBox = Ui.Make("DialogueBox", dialoguePanel.gameObject, false);
            dialogueBox.tag = "CenterPanel";
            dialoguePanel.gameObject.AddComponent<Animator>().Switch("isOn", dialogueBox, true);
            dialoguePanel.hideButton = Ui.Button("HideButton", dialogueBox, "Hide", dialoguePanel, "ClosePanel").gameObject;
            ScrollRect conversationScrollView = Ui.Make<ScrollRect>("ConversationScrollView", dialogueBox);
            GameObject conversationLog = Ui.Make("ConversationLog", conversationScrollView.gameObject);
            // The continue button is given no target or method. It gets behaviour through
            // DialogueTextEffect, which receives it below, and later the click sound from the
            // closing loop.
            GameObject continueButton = Ui.Button("ContinueButton", dialogueBox, "Continue", null, null, false).gameObject;
            continueButton.tag = "CenterPanel";

            ContinueDialoguePanel continueDialoguePanel = Ui.Make<ContinueDialoguePanel>("ContinueDialoguePanel", canvas);
            GameObject continueBar = Ui.Make("ContinueDialogueBar", continueDialoguePanel.gameObject, false);
            Ui.ShowHide(continueDialoguePanel.gameObject, continueBar);
            // After the closing loop inserts the click sound at the front, this button's On Click
            // list runs PlayClickSound, then OpenPanel on the dialogue panel, then FocusOnToken.
            continueDialoguePanel.button = Ui.Button("ContinueDialogue", continueBar, "Continue", dialoguePanel, "OpenPanel");
            continueDialoguePanel.button.onClick.AddPersistentListener(continueDialoguePanel, "FocusOnToken");
            continueDialoguePanel.conversationText = Ui.Text("LastLine", continueBar);
            // The bar's conversant is a Portrait made inactive, with the same child layout as the
            // conversants panel template.
            continueDialoguePanel.conversant = Portrait("Conversant", continueBar, false);
            continueDialoguePanel.conversantsManager = conversantsManager;
            continueDialoguePanel.tokenManager = tokenManager;
            continueDialoguePanel.cameraController = cameraController;
            continueDialoguePanel.rightPanel = rightPanel;
            continueDialoguePanel.codexPanel = codexPanel;
            continueDialoguePanel.codexMain = codexMain;

            ConversantsPanel conversantsPanel = Ui.Make<ConversantsPanel>("ConversantsPanel", canvas);
            // The vertical layout stacks the conversant portraits that the panel creates from its
            // template.
            conversantsPanel.gameObject.AddComponent<VerticalLayoutGroup>();
            conversantsPanel.conversantsManager = conversantsManager;
            conversantsPanel.codexPanel = codexPanel;
            conversantsPanel.dialoguePanel = dialoguePanel.gameObject;
            conversantsPanel.activeConversantSpacing = Ui.Make("ActiveConversantSpacing", conversantsPanel.gameObject, false);
            conversantsPanel.templateConversant = Portrait("TemplateConversant", conversantsPanel.gameObject, false);
            // The Find calls depend on the child names "ConversantInformationPanel" and "Portrait"
            // set in Portrait below. Renaming either makes Find return null and this line throw.
            ConversantInfoPanel conversantInfoPanel = conversantsPanel.templateConversant.transform.Find("ConversantInformationPanel").gameObject.AddComponent<ConversantInfoPanel>();
            conversantInfoPanel.templateConversant = conversantsPanel.templateConversant;
            conversantInfoPanel.portrait = conversantsPanel.templateConversant.transform.Find("Portrait").gameObject;
            conversantInfoPanel.conversantsManager = conversantsManager;
            conversantInfoPanel.tooltipManager = tooltipManager;
            conversantInfoPanel.variableManager = variableManager;
            conversantInfoPanel.rightPanel = rightPanel;
            conversantInfoPanel.codexMain = codexMain;
            conversantInfoPanel.codexPanel = codexPanel.gameObject;
            EventTrigger portraitHover = conversantInfoPanel.portrait.AddComponent<EventTrigger>();
            portraitHover.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter });
            portraitHover.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerExit });
            // The trigger indexes follow the Add order above: entry 0 is pointer enter and shows
            // the info panel, and entry 1 is pointer exit and hides it.
            portraitHover.triggers[0].callback.AddPersistentListener(conversantInfoPanel, "ShowConversantInfoPanel");
            portraitHover.triggers[1].callback.AddPersistentListener(conversantInfoPanel, "HideConversantInfoPanel");

            dialoguePanel.tokenManager = tokenManager;
            dialoguePanel.cityHubPanel = cityHubPanel;
            dialoguePanel.countryHubPanel = countryHubPanel;
            dialoguePanel.cityInformationPanel = cityInformationPanel;
            dialoguePanel.countryInformationPanel = countryInformationPanel;
            dialoguePanel.reportPanel = reportPanel;
            dialoguePanel.countryReportPanel = countryReportPanel;
            dialoguePanel.politicalConnectionsPanel = politicalConnectionsPanel;
            dialoguePanel.overviewPanel = overviewPanel;
            dialoguePanel.continueDialoguePanel = continueDialoguePanel;
            dialoguePanel.conversantsPanel = conversantsPanel;
            dialoguePanel.variableManager = variableManager;
            dialoguePanel.grainEffect = grainEffect;
            dialoguePanel.cameraController = cameraController;

            // The Dialogue Manager: its object is activated by the SceneLoader once the tokens are in.
            GameObject dialogueManager = Ui.Make("Dialogue Manager", null, false);
            dialogueManager.AddComponent<DialogueSystemController>();
            ConversationLogUI conversationLogUI = dialogueManager.AddComponent<ConversationLogUI>();
            // These two colours are for links in the conversation log, one for unread links and
            // one for read links.
            conversationLogUI.linkNormalColor = new Color(0.85f, 0.65f, 0.2f);
            conversationLogUI.linkReadColor = new Color(0.6f, 0.5f, 0.35f);
            // The conversation text template is tagged, given a TextMesh Pro text selector and
            // then hidden, so only copies of it appear in the log.
            conversationLogUI.templateConversationText = Ui.Text("ConversationText", conversationLog).gameObject;
            conversationLogUI.templateConversationText.tag = "ConversationText";
            conversationLogUI.templateConversationText.AddComponent<TMPro.Examples.TMP_TextSelector_B>();
            conversationLogUI.templateConversationText.SetActive(false);
            // The response template has an empty label and no click target, and sits in the same
            // log content as the text template.
            conversationLogUI.templateResponse = Ui.Button("Response", conversationLog, "", null, null, false).gameObject;
            conversationLogUI.conversationContent = conversationLog.transform;
            conversationLogUI.variableManager = variableManager;
            conversationLogUI.turnManager = turnManager;
            conversationLogUI.dialoguePanel = dialoguePanel;
            conversationLogUI.conversantsPanel = conversantsPanel;
            conversationLogUI.continueDialoguePanel = continueDialoguePanel;
            // The continue panel was made before the log UI existed, so its back reference is set
            // here.
            continueDialoguePanel.conversationLogUI = conversationLogUI;
            DialogueTextEffect dialogueTextEffect = dialogueManager.AddComponent<DialogueTextEffect>();
            dialogueTextEffect.continueButton = continueButton;
            dialogueTextEffect.scrollRect = conversationScrollView;
            dialogueTextEffect.centerPanelContainer = dialoguePanel.gameObject;
            dialogueTextEffect.codexPanel = codexPanel.gameObject;
            dialogueTextEffect.codexMain = codexMain;
            dialogueTextEffect.notepadPanel = notepadPanel;
            // These four panels were built before the log UI, so each gets its reference only now.
            codexPanel.conversationLogUI = conversationLogUI;
            newsPanel.conversationLogUI = conversationLogUI;
            reportPanel.conversationLogUI = conversationLogUI;
            countryReportPanel.conversationLogUI = conversationLogUI;

            // The month's end: the End-Month button, the fades and the save icon.
            Button endMonthButton = Ui.Button("EndMonth", canvas, "End Month", turnManager, "EndTurn", false);
            turnManager.endMonthButton = endMonthButton.gameObject;
            Ui.ShowHide(endMonthButton.gameObject, endMonthButton.gameObject);
            // FadeIn starts inactive and holds the FadeInDate child. The save icon is kept as the
            // Animator itself, not its GameObject.
            turnManager.fadeIn = Ui.Make<Animator>("FadeIn", canvas, false).gameObject;
            turnManager.fadeInDate = Ui.Make("FadeInDate", turnManager.fadeIn);
            turnManager.saveIcon = Ui.Make<Animator>("SaveIcon", canvas);

            // The input manager collects the panels it toggles. Several are containers found by
            // name or position, so renaming those children breaks the lookups below.
            InputManager inputManager = Ui.Make<InputManager>("InputManager");
            inputManager.tokenManager = tokenManager;
            inputManager.cityHubPanel = cityHubPanel;
            inputManager.countryHubPanel = countryHubPanel;
            inputManager.reportPanel = reportPanel;
            inputManager.countryReportPanel = countryReportPanel;
            inputManager.newsPanel = newsPanel;
            inputManager.billPanel = billPanel;
            inputManager.decisionPanel = decisionPanel;
            // Depends on Customization having created a direct child named
            // "CustomizationContainer". Transform.Find returns null otherwise, and .gameObject
            // throws.
            inputManager.customizationPanelContainer = customizationPanel.transform.Find("CustomizationContainer").gameObject;
            inputManager.cityInformationPanel = cityInformationPanel.gameObject;
            inputManager.cityInformationContainer = cityInformationPanel.cityInformationContainer;
            inputManager.countryInformationPanel = countryInformationPanel.gameObject;
            inputManager.countryInformationContainer = countryInformationPanel.countryInformationContainer;
            inputManager.promisesPanelContainer = promisesPanel.promisesPanelContainer;
            // "OverviewPanelContainer" is the name Overview gives the container it creates under
            // the overview panel.
            inputManager.overviewPanelContainer = overviewPanel.transform.Find("OverviewPanelContainer").gameObject;
            inputManager.inGameMenuContainer = inGameMenu.transform.Find("InGameMenuContainer").gameObject;
            inputManager.inGameMenu = inGameMenu;
            // The budget panel's container is taken as its first child, so child order matters
            // here rather than the name.
            inputManager.budgetPanelContainer = budgetPanel.transform.GetChild(0).gameObject;
            // This container is created here, inactive. Build does not pass it to the political
            // connections panel itself.
            inputManager.politicalConnectionsPanelContainer = Ui.Make("PoliticalConnectionsPanelContainer", politicalConnectionsPanel.gameObject, false);
            inputManager.reformistConstitutionalChangesPanel = reformistPanel.constitutionalChangesContainer;
            inputManager.dictatorConstitutionalChangesPanel = dictatorPanel.constitutionalChangesContainer;
            inputManager.autocratEmergencyActPanel = emergencyActPanel.emergencyActPanelContainer;
            inputManager.presidentialPowersPanel = presidentialPowersPanel;
            inputManager.privatisationNationalisationPanel = privatisationNationalisationPanel;
            inputManager.notepadPanel = notepadPanel;
            inputManager.rightPanel = rightPanel.gameObject;
            inputManager.continueDialoguePanel = continueDialoguePanel;
            inputManager.continueBillPanel = continueBillPanel;
            inputManager.continueDecisionPanel = continueDecisionPanel;
            inputManager.debugConsolePanel = debugConsolePanel;
            inputManager.tooltipManager = tooltipManager;
            inputManager.soundEffectManager = soundEffectManager;
            inputManager.mainCamera = mainCamera;
            inputManager.cameraController = cameraController;
            mapScroller.inputManager = inputManager;
            // The conversant info panel and both information panels, created above, are passed on
            // here.
            ConnectCodex(canvas, rightPanel, newsPanel, inputManager, conversationLogUI, conversantInfoPanel, continueDialoguePanel, cityInformationPanel, countryInformationPanel);

            SceneLoader sceneLoader = Ui.Make<SceneLoader>("SceneLoader");
            // The scene loader waits activationDelay, 0.5 seconds, and gets the fade, the loading
            // text and the objects it activates, including the inactive Dialogue Manager, the
            // input manager's GameObject and both indicator managers.
            sceneLoader.activationDelay = 0.5f;
            sceneLoader.fade = Ui.Make<Animator>("Fade", canvas).gameObject;
            sceneLoader.loadingText = Ui.Text("LoadingText", canvas, "Loading...").gameObject;
            sceneLoader.topLeftPanel = topLeftPanel;
            sceneLoader.budgetPanel = budgetPanel;
            sceneLoader.tokenManager = tokenManager;
            sceneLoader.rightPanelButtonContainer = rightPanelButtonContainer;
            sceneLoader.offScreenIndicatorManager = offScreenIndicatorManager;
            sceneLoader.conversationOffScreenIndicatorManager = conversationOffScreenIndicatorManager;
            sceneLoader.inputManager = inputManager.gameObject;
            sceneLoader.dialogueManager = dialogueManager;
            sceneLoader.turnManager = turnManager;
            sceneLoader.soundEffectManager = soundEffectManager;
            sceneLoader.variableUpdateManager = variableUpdateManager;
            // The input manager and the scene loader reference each other, so this back link waits
            // until the loader exists.
            inputManager.sceneLoader = sceneLoader;

            // OnTurnStart receives the HUD pieces and policy panels. Field names such as
            // reformistConsitutionalChangesPanel are used as declared.
            OnTurnStart onTurnStart = Ui.Make<OnTurnStart>("OnTurnStart");
            onTurnStart.dialoguePanel = dialoguePanel;
            onTurnStart.customizationPanel = customizationPanel;
            onTurnStart.promisesPanel = promisesPanel.gameObject;
            promisesPanel.onTurnStart = onTurnStart;
            onTurnStart.variableManager = variableManager;
            onTurnStart.tokenManager = tokenManager;
            onTurnStart.budgetPanel = budgetPanel;
            onTurnStart.newsButton = newsButton;
            onTurnStart.reformistConsitutionalChangesPanel = reformistPanel;
            onTurnStart.dictatorConsitutionalChangesPanel = dictatorPanel;
            onTurnStart.autocratEmergencyActPanel = emergencyActPanel;
            onTurnStart.presidentialPowersPanel = presidentialPowersPanel;
            onTurnStart.privatisationNationalisationPanel = privatisationNationalisationPanel;
            onTurnStart.mapScroller = mapScroller.gameObject;
            onTurnStart.offScreenIndicatorManager = offScreenIndicatorManager;
            onTurnStart.turnManager = turnManager.gameObject;
            onTurnStart.characterCustomizationManager = characterCustomizationManager;
            onTurnStart.bottomLeftPanel = bottomLeftPanel.gameObject;
            onTurnStart.topLeftPanel = topLeftPanel.gameObject;
            onTurnStart.rightPanelButtonContainer = rightPanelButtonContainer;
            onTurnStart.notepadPanel = notepadPanel.gameObject;
            onTurnStart.grainEffect = grainEffect;
            // The turn-start object joins the input manager here, closing the loop between them.
            inputManager.onTurnStart = onTurnStart;

            variableUpdateManager.newsPanel = newsPanel;
            variableUpdateManager.overviewPanel = overviewPanel;
            variableUpdateManager.codexPanel = codexPanel;
            variableUpdateManager.journalPanel = journalPanel;
            variableUpdateManager.topLeftPanel = topLeftPanel;
            variableUpdateManager.reportPanel = reportPanel;
            variableUpdateManager.countryReportPanel = countryReportPanel;
            // The map layer manager is created here and referenced only by the variable update
            // manager.
            variableUpdateManager.mapLayerManager = Ui.Make<MapLayerManager>("MapLayerManager");
            variableUpdateManager.politicalConnectionsPanel = politicalConnectionsPanel;
            // These builders run after every panel and manager exists, since they receive already
            // wired objects.
            MenuAndEffects(canvas, inGameMenu, debugConsolePanel, inputManager, sceneLoader, turnManager, variableUpdateManager);
            Map(turnNo, inputManager, canvas);
            ConnectDecisions(inputManager, variableManager, turnManager, grainEffect);
            // InformationButtons reads the hubs' default and trigger states and
            // inputManager.overviewButton, which Build does not set itself. Its summary places the
            // overview button with the map, so it stays after Map.
            InformationButtons(inputManager, overviewPanel);
            Connections(canvas, inputManager, sceneLoader, politicalConnectionsPanel);
            ConnectPolicies(canvas, onTurnStart, dialoguePanel, tooltipManager, conversationLogUI);
            // Each button's click sound comes first in its On Click list, before the sound that its action may play.
            foreach (Button button in canvas.GetComponentsInChildren<Button>(true))
            {
                // This runs last so buttons from all the helpers above are covered. Passing true
                // includes inactive buttons too. Buttons created after this loop, or outside the
                // canvas, get no click sound.
                button.onClick.persistentCalls.Insert(0, new UnityEngine.Events.PersistentCall { target = soundEffectManager, methodName = "PlayClickSound" });
            }
        }

        /// <summary>A conversant's portrait: the image and the panel with the name and title that shows on hover.</summary>
        static GameObject Portrait(string name, GameObject parent, bool active)
        {
            // active is passed straight to Ui.Make. The conversant bar and the conversants panel
            // template both pass false.
            GameObject portrait = Ui.Make(name, parent, active);
            portrait.AddComponent<Animator>();
            portrait.AddComponent<Canvas>();
            // The image is named "Portrait" and the info panel "ConversantInformationPanel". Build
            // finds both by those names to wire the ConversantInfoPanel and its hover triggers.
            Ui.Make<Image>("Portrait", portrait).gameObject.AddComponent<Canvas>();
            // The info panel starts inactive with its own Canvas. Its Animator switches it on
            // through the "isShowing" entry, and the hover handlers drive it.
            GameObject information = Ui.Make("ConversantInformationPanel", portrait, false);
            information.AddComponent<Canvas>();
            information.AddComponent<Animator>().Switch("isShowing", information, true);
            // The name and title texts are the only contents of the hover panel, in that order.
            Ui.Text("ConversantName", information);
            Ui.Text("ConversantTitle", information);
            return portrait;
        }
    }
}
