/*
 * Builds the map side of a month scene at run time and links it to objects the InputManager
 * already holds. Map is the entry point: it moves the named tokens and adds the month's
 * conversation condition. It then links the city and country hub panels to each other and to the
 * shared panels, and builds each hub's default and trigger states with a trigger button template.
 * It finishes by calling CameraRig, MapLayers and Hotkeys, in that order. Wire fills only null
 * fields, so references assigned earlier by name survive it. Conditions acts only on turn 2, while
 * MapLayers acts from turn 2 on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The map of a month scene: where the tokens lie, the condition lists of the month (SceneAttributes), the city
    /// and country hubs with their states and trigger templates, the camera rig with its scroll bounds, the map
    /// layers and the hotkey buttons of the HUD.
    /// </summary>
    public static partial class MonthScene
    {
        /// <summary>
        /// Keyed by token GameObject name; a token whose name is not a key keeps its current
        /// position. All four lie inside the -50 to 50 X and Z scroll bounds that CameraRig sets;
        /// Rumburg, for example, is at x 30, z 40.
        /// </summary>
        static readonly Dictionary<string, Vector3> tokenPositions = new Dictionary<string, Vector3>
        {
            { "Lachaven", new Vector3(10, 0, -5) }, { "Holsord", new Vector3(-20, 0, 10) },
            { "Rumburg", new Vector3(30, 0, 40) }, { "Wehlen", new Vector3(-40, 0, 0) },
        };

        /// <summary>Places the tokens and builds the map's parts around the month's objects (reached from the InputManager).</summary>
        static void Map(int turnNo, InputManager inputManager, GameObject canvas)
        {
            foreach (GameObject token in inputManager.tokenManager.allTokens)
            {
                if (tokenPositions.TryGetValue(token.name, out Vector3 position)) token.transform.position = position;
            }
            // The SceneAttributes component is found through the object name "SceneAttributes".
            Conditions(GameObject.Find("SceneAttributes").GetComponent<SceneAttributes>(), turnNo);

            CityHubPanel cityHubPanel = inputManager.cityHubPanel;
            CountryHubPanel countryHubPanel = inputManager.countryHubPanel;
            // A ContinuePanel already under the canvas, inactive ones included, is reused, so a
            // new one is made only when none exists.
            ContinuePanel continuePanel = canvas.GetComponentInChildren<ContinuePanel>(true) ?? Ui.Make<ContinuePanel>("ContinuePanel", canvas);
            // The two hubs point at each other before Wire runs, and because Wire fills only null
            // fields, these links are kept.
            cityHubPanel.countryHubPanel = countryHubPanel;
            countryHubPanel.cityHubPanel = cityHubPanel;
            foreach (MonoBehaviour hub in new MonoBehaviour[] { cityHubPanel, countryHubPanel })
            {
                // Both hubs get the same value list, and each takes only values whose runtime type
                // exactly matches one of its empty public fields; when two values share a type,
                // the first wins. The emergency act panel is taken from the parent of the
                // InputManager's autocrat reference, not from the reference itself.
                Wire(hub, inputManager, inputManager.cameraController, inputManager.soundEffectManager, inputManager.billPanel, inputManager.decisionPanel,
                    inputManager.continueBillPanel, inputManager.continueDecisionPanel, inputManager.continueDialoguePanel.conversationLogUI.dialoguePanel,
                    inputManager.presidentialPowersPanel, inputManager.privatisationNationalisationPanel, continuePanel,
                    canvas.GetComponentInChildren<BudgetPanel>(true), inputManager.autocratEmergencyActPanel.transform.parent.GetComponent<EmergencyActPanel>(),
                    inputManager.cityInformationPanel.GetComponent<CityInformationPanel>(), inputManager.countryInformationPanel.GetComponent<CountryInformationPanel>());
                // Unlike Wire, this overwrites: every public Sprite field on the hub gets a fresh
                // sprite named after the field, whether or not it was already set.
                foreach (FieldInfo field in hub.GetType().GetFields())
                {
                    if (field.FieldType == typeof(Sprite)) field.SetValue(hub, new Sprite { name = field.Name });
                }
            }
            // Both constitutional panels share one type, so Wire would put the same object into
            // both fields. They are assigned by name instead, and the country hub reuses the city
            // hub's two.
            cityHubPanel.reformistConstitutionalChangesPanel = inputManager.reformistConstitutionalChangesPanel.transform.parent.GetComponent<ConstitutionalChangesPanel>();
            cityHubPanel.dictatorConstitutionalChangesPanel = inputManager.dictatorConstitutionalChangesPanel.transform.parent.GetComponent<ConstitutionalChangesPanel>();
            countryHubPanel.reformistConstitutionalChangesPanel = cityHubPanel.reformistConstitutionalChangesPanel;
            countryHubPanel.dictatorConstitutionalChangesPanel = cityHubPanel.dictatorConstitutionalChangesPanel;

            DefaultCityHubState defaultCity = Ui.Make<DefaultCityHubState>("DefaultCityHubState", cityHubPanel.gameObject, false);
            defaultCity.cityName = Ui.Text("CityName", defaultCity.gameObject);
            defaultCity.capitolIcon = Picture("CapitolIcon", defaultCity.gameObject);
            cityHubPanel.defaultCityHubState = defaultCity.gameObject;
            TriggerCityHubState triggerCity = Ui.Make<TriggerCityHubState>("TriggerCityHubState", cityHubPanel.gameObject, false);
            triggerCity.cityHubPanel = cityHubPanel;
            triggerCity.cityName = Ui.Text("CityName", triggerCity.gameObject);
            triggerCity.capitolIcon = Picture("CapitolIcon", triggerCity.gameObject);
            // ScrollView returns the scroll view's object and writes its content object straight
            // into the state's content field, which Trigger then fills.
            triggerCity.scrollView = ScrollView(triggerCity.gameObject, out triggerCity.content);
            // The button built in the content becomes the template conversation trigger. Its click
            // is bound to the component's OnClick by method name, so renaming that method breaks
            // the binding.
            CityHubTriggerButton cityTrigger = Trigger(triggerCity.content).AddComponent<CityHubTriggerButton>();
            triggerCity.templateConversationTrigger = cityTrigger.gameObject;
            cityTrigger.GetComponent<Button>().onClick.AddPersistentListener(cityTrigger, "OnClick");
            cityTrigger.cityHubPanel = cityHubPanel;
            cityTrigger.triggerCityHubState = triggerCity;
            cityTrigger.reportPanel = inputManager.reportPanel;
            cityTrigger.tokenManager = inputManager.tokenManager;
            cityHubPanel.triggerCityHubState = triggerCity.gameObject;

            DefaultCountryHubState defaultCountry = Ui.Make<DefaultCountryHubState>("DefaultCountryHubState", countryHubPanel.gameObject, false);
            defaultCountry.countryName = Ui.Text("CountryName", defaultCountry.gameObject);
            countryHubPanel.defaultCountryHubState = defaultCountry.gameObject;
            TriggerCountryHubState triggerCountry = Ui.Make<TriggerCountryHubState>("TriggerCountryHubState", countryHubPanel.gameObject, false);
            triggerCountry.countryHubPanel = countryHubPanel;
            triggerCountry.countryName = Ui.Text("CountryName", triggerCountry.gameObject);
            triggerCountry.scrollView = ScrollView(triggerCountry.gameObject, out triggerCountry.content);
            CountryHubTriggerButton countryTrigger = Trigger(triggerCountry.content).AddComponent<CountryHubTriggerButton>();
            triggerCountry.templateConversationTrigger = countryTrigger.gameObject;
            countryTrigger.GetComponent<Button>().onClick.AddPersistentListener(countryTrigger, "OnClick");
            countryTrigger.countryHubPanel = countryHubPanel;
            countryTrigger.triggerCountryHubState = triggerCountry;
            countryTrigger.countryReportPanel = inputManager.countryReportPanel;
            countryTrigger.tokenManager = inputManager.tokenManager;
            countryHubPanel.triggerCountryHubState = triggerCountry.gameObject;
            foreach (GameObject state in new[] { defaultCity.gameObject, triggerCity.gameObject, defaultCountry.gameObject, triggerCountry.gameObject })
            {
                state.AddComponent<Animator>();
            }
            // The tooltip gets a LayoutElement only when it has none.
            if (inputManager.tooltipManager.tooltip.GetComponent<LayoutElement>() == null) inputManager.tooltipManager.tooltip.AddComponent<LayoutElement>();

            // These three run last: CameraRig and Hotkeys read the InputManager's onTurnStart, and
            // MapLayers gets the layer manager through the scene loader.
            CameraRig(inputManager);
            MapLayers(inputManager.sceneLoader.variableUpdateManager.mapLayerManager, turnNo);
            Hotkeys(inputManager, canvas);
        }

        /// <summary>Sets the same-named public fields of the target (the Inspector's references) to the given objects.</summary>
        static void Wire(object target, params object[] values)
        {
            // For each value, every public field of the target is set to it when the field's
            // declared type equals the value's runtime type and the field is still null. A field
            // typed as a base class gets nothing, and null values are skipped. For example,
            // Wire(politicalConnectionsPanel, overviewPanel, cameraController) fills only the
            // empty OverviewPanel and CameraController fields.
            foreach (object value in values)
            {
                foreach (FieldInfo field in target.GetType().GetFields())
                {
                    if (value != null && field.FieldType == value.GetType() && field.GetValue(target) == null) field.SetValue(target, value);
                }
            }
        }

        /// <summary>A scroll view with its vertical scrollbar and the content that the triggers go in.</summary>
        static GameObject ScrollView(GameObject parent, out GameObject content)
        {
            ScrollRect scrollRect = Ui.Make<ScrollRect>("ScrollView", parent);
            // The scrollbar becomes the vertical one, and a Header is placed in the content ahead
            // of any trigger.
            scrollRect.verticalScrollbar = Ui.Make<Scrollbar>("Scrollbar", scrollRect.gameObject);
            content = Ui.Make("Content", scrollRect.gameObject);
            Ui.Make("Header", content);
            return scrollRect.gameObject;
        }

        /// <summary>The trigger template: a button with its title, subtitle and icon.</summary>
        static GameObject Trigger(GameObject content)
        {
            Button trigger = Ui.Button("Trigger", content, "", null, null, false);
            // The button's own Text child is destroyed immediately, not at frame end, so Title and
            // Subtitle are left as the trigger's only texts. The button must have a child named
            // Text, or the lookup yields null and the call throws.
            Object.DestroyImmediate(trigger.transform.Find("Text").gameObject);
            GameObject textContainer = Ui.Make("TextContainer", trigger.gameObject);
            Ui.Text("Title", textContainer);
            Ui.Text("Subtitle", textContainer);
            Ui.Make<Image>("TriggerIcon", Ui.Make("IconContainer", trigger.gameObject));
            return trigger.gameObject;
        }

        /// <summary>The condition lists the month's scene holds: an optional conversation that a Lua variable enables.</summary>
        static void Conditions(SceneAttributes sceneAttributes, int turnNo)
        {
            // For every turn other than 2, the condition lists are left unchanged. The entry added
            // on turn 2 ties the RailwayProtest conversation to the Holsord token and compares
            // GameCondition.Turn02_Holsord_Done with the string "true".
            if (turnNo != 2) return;
            sceneAttributes.conversationConditions.Add(new ConversationConditionDetails
            {
                conversationName = "Story/Turn02/RailwayProtest",
                tokenName = "Holsord",
                conditions = new List<ConversationConditionVariable> { new ConversationConditionVariable { variableName = "GameCondition.Turn02_Holsord_Done", expectedValue = "true" } },
            });
        }

        /// <summary>
        /// The camera rig: the main camera, which the keys and the screen border scroll within the map scroller's
        /// bounds and which the CameraController locks on tokens and zooms, and the axis that follows it (AxisHelper).
        /// </summary>
        static void CameraRig(InputManager inputManager)
        {
            MapScroller mapScroller = inputManager.onTurnStart.mapScroller.GetComponent<MapScroller>();
            mapScroller.scrollDistance = 10;
            mapScroller.scrollSpeed = 60;
            // The chained assignments give a square area in which X and Z both run from -50 to 50,
            // which holds every position in tokenPositions.
            mapScroller.MIN_X = mapScroller.MIN_Z = -50;
            mapScroller.MAX_X = mapScroller.MAX_Z = 50;
            // The border movement sits on the camera controller's object and uses the same
            // scroller, so keys and screen border share one set of bounds.
            ScreenBorderCameraMovement movement = inputManager.cameraController.gameObject.AddComponent<ScreenBorderCameraMovement>();
            movement.mapScroller = mapScroller;
            movement.notepadPanel = inputManager.notepadPanel;
            // The AxisHelper field named mapScroller takes the camera controller's transform, not
            // the MapScroller component.
            Ui.Make<AxisHelper>("MapAxis").mapScroller = inputManager.cameraController.transform;
        }

        /// <summary>The map layers of the month: the old and the new look of a place, switched by a Lua variable.</summary>
        static void MapLayers(MapLayerManager mapLayerManager, int turnNo)
        {
            // Turns 0 and 1 add no layer, and turn 2 and every later turn add the same one. The
            // map is found through the object name "Map".
            if (turnNo < 2) return;
            GameObject map = GameObject.Find("Map");
            // Picture's active flag is true for BorderOpen and false for BorderClosed.
            // MapVar.Turn02_BorderClosed names the variable that switches between the two looks.
            mapLayerManager.mapLayers.Add(new MapLayer
            {
                mapLayerGameObject_Old = Picture("BorderOpen", map),
                mapLayerGameObject_New = Picture("BorderClosed", map, false),
                variableName = "MapVar.Turn02_BorderClosed",
            });
        }

        /// <summary>An image showing a placeholder sprite of the same name.</summary>
        static GameObject Picture(string name, GameObject parent, bool active = true)
        {
            Image image = Ui.Make<Image>(name, parent, active);
            image.sprite = new Sprite { name = name };
            return image.gameObject;
        }

        /// <summary>The HUD buttons that the hotkeys O and P press, wired to the panels they open (J, C and N: the right panel's and the news button).</summary>
        static void Hotkeys(InputManager inputManager, GameObject canvas)
        {
            // Both buttons go into the right panel's button container, and the InputManager keeps
            // them as overviewButton and connectionsButton.
            GameObject buttons = inputManager.onTurnStart.rightPanelButtonContainer;
            OverviewPanel overviewPanel = canvas.GetComponentInChildren<OverviewPanel>(true);
            inputManager.overviewButton = Ui.Button("OverviewButton", buttons, "Overview", overviewPanel, "OpenOverviewPanel");
            PoliticalConnectionsPanel politicalConnectionsPanel = canvas.GetComponentInChildren<PoliticalConnectionsPanel>(true);
            inputManager.connectionsButton = Ui.Button("ConnectionsButton", buttons, "Connections", politicalConnectionsPanel, "OpenPoliticalConnectionsPanel");

            // What the open methods reach: the panels' Animators and containers.
            if (overviewPanel.GetComponent<Animator>() == null) overviewPanel.gameObject.AddComponent<Animator>();
            // Each panel gets the other's container, and the two Wire calls then give each the
            // other panel. The connections panel also gets the camera controller.
            overviewPanel.politicalConnectionsPanelContainer = inputManager.politicalConnectionsPanelContainer;
            politicalConnectionsPanel.overviewPanelContainer = inputManager.overviewPanelContainer;
            Wire(overviewPanel, politicalConnectionsPanel);
            Wire(politicalConnectionsPanel, overviewPanel, inputManager.cameraController);
            // The Animator ensured above links ShowOverviewPanel to the overview container, and
            // the connections panel's Animator links Open to its own container.
            overviewPanel.GetComponent<Animator>().Switch("ShowOverviewPanel", inputManager.overviewPanelContainer, true);
            politicalConnectionsPanel.GetComponent<Animator>().Switch("Open", inputManager.politicalConnectionsPanelContainer, true);
        }
    }
}
