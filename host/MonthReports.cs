using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The month scene's city and country reports, the city and country information panels (with the hubs' buttons
    /// that open them and the tokens' sounds) and the country overview with its six category panels and tabs.
    /// </summary>
    public static partial class MonthScene
    {
        static readonly string[] overviewCategories = { "Law", "Economy", "Military", "Welfare", "Order", "Diplomacy" };

        /// <summary>The city report panel and the country report panel, each with its container of header, linked text and close button.</summary>
        static ReportPanel Reports(GameObject canvas, out CountryReportPanel countryReportPanel, params object[] managers)
        {
            ReportPanel reportPanel = Ui.Make<ReportPanel>("ReportPanel", canvas);
            Wire(reportPanel, managers);
            reportPanel.reportPanelContainer = ReportContainer("Report", reportPanel, "CloseReportPanel");
            countryReportPanel = Ui.Make<CountryReportPanel>("CountryReportPanel", canvas);
            Wire(countryReportPanel, managers);
            countryReportPanel.countryReportPanelContainer = ReportContainer("CountryReport", countryReportPanel, "CloseCountryReportPanel");
            return reportPanel;
        }

        static GameObject ReportContainer(string name, MonoBehaviour panel, string closeMethod)
        {
            GameObject container = Ui.Make<Animator>(name + "PanelContainer", panel.gameObject, false).gameObject;
            Ui.Text("HeaderText", container);
            Selectable(Ui.Text("ReportText", container));
            Ui.Button("Close" + name, container, "Close", panel, closeMethod);
            return container;
        }

        /// <summary>An information panel's container, shown and hidden by its Animator, with the texts named by the panel's fields and a close button.</summary>
        static GameObject InformationContainer(MonoBehaviour panel, string name, string closeMethod, string[] texts, string[] images)
        {
            GameObject container = Ui.Make<Animator>(name + "InformationContainer", panel.gameObject, false).gameObject;
            foreach (string text in texts) panel.GetType().GetField(text).SetValue(panel, Ui.Text(name + char.ToUpper(text[0]) + text.Substring(1), container).gameObject);
            foreach (string image in images) panel.GetType().GetField(image).SetValue(panel, Ui.Make<Image>(name + char.ToUpper(image[0]) + image.Substring(1), container).gameObject);
            Ui.Button("Close" + name + "Information", container, "Close", panel, closeMethod);
            return container;
        }

        /// <summary>The city information panel with the region colours of the data's cities; each city token gets its sound, which the sound effect library holds.</summary>
        static CityInformationPanel CityInformation(GameObject canvas, TokenManager tokenManager, SoundEffectManager soundEffectManager, params object[] managers)
        {
            CityInformationPanel panel = Ui.Make<CityInformationPanel>("CityInformationPanel", canvas);
            Wire(panel, tokenManager, soundEffectManager);
            Wire(panel, managers);
            panel.cityInformationContainer = InformationContainer(panel, "City", "CloseCityInformationPanel",
                new[] { "header", "subheader", "description", "population", "populationRank", "gdp", "gdpRank", "metroArea", "elevation" }, new[] { "cityImage" });
            panel.nargisColor = new Color(0.2f, 0.5f, 0.8f);
            panel.greaterHolsordColor = new Color(0.8f, 0.3f, 0.2f);
            foreach (GameObject token in tokenManager.allTokens)
            {
                AudioClip clip = new AudioClip { name = token.name + "Ambience" };
                soundEffectManager.soundEffectLibrary.Add(clip);
                if (token.GetComponent<Token>() is Token city) city.cityInformationPanelAudioClip = clip;
                else token.GetComponent<CountryToken>().countryInformationPanelAudioClip = clip;
            }
            return panel;
        }

        /// <summary>The country information panel with the relationship colours and the banner, avatar and backdrop of the data's countries (blank placeholders).</summary>
        static CountryInformationPanel CountryInformation(GameObject canvas, params object[] managers)
        {
            CountryInformationPanel panel = Ui.Make<CountryInformationPanel>("CountryInformationPanel", canvas);
            Wire(panel, managers);
            panel.countryInformationContainer = InformationContainer(panel, "Country", "CloseCountryInformationPanel",
                new[] { "header", "motto", "description", "population", "gdp", "capital", "area", "president", "military", "government", "relationship" }, new[] { "banner", "avatar", "backdrop" });
            foreach (string country in countries)
            {
                foreach (string part in new[] { "Banner", "Avatar", "Backdrop" }) panel.GetType().GetField(country.ToLower() + part).SetValue(panel, new Sprite { name = country + part });
            }
            panel.goodRelationsColor = new Color(0.2f, 0.7f, 0.3f);
            panel.neutralRelationsColor = new Color(0.9f, 0.8f, 0.2f);
            panel.badRelationsColor = new Color(0.8f, 0.2f, 0.2f);
            panel.orangeColor = new Color(1f, 0.5f, 0f);
            return panel;
        }

        /// <summary>
        /// The overview: its container (shown and hidden by the panel's Animator) with the close button, the category
        /// tabs (toggles of a group) and the six category panels, each with its policy and situation lists and the
        /// name and description of the selected item.
        /// </summary>
        static OverviewPanel Overview(GameObject canvas, params object[] managers)
        {
            OverviewPanel overviewPanel = Ui.Make<OverviewPanel>("OverviewPanel", canvas);
            Wire(overviewPanel, managers);
            overviewPanel.highSeveritySituationColor = new Color32(200, 40, 40, 255);
            overviewPanel.mediumSeveritySituationColor = new Color32(220, 160, 40, 255);
            overviewPanel.lowSeveritySituationColor = new Color32(120, 160, 200, 255);
            GameObject container = Ui.Make("OverviewPanelContainer", overviewPanel.gameObject, false);
            Animator animator = overviewPanel.gameObject.AddComponent<Animator>();
            animator.Switch("ShowOverviewPanel", container, true);
            animator.Switch("HideOverviewPanel", container, false);
            Ui.Button("CloseOverview", container, "Close", overviewPanel, "CloseOverviewPanel");
            overviewPanel.tabs = Ui.Make<ToggleGroup>("OverviewTabs", container);
            for (int i = 0; i < overviewCategories.Length; i++)
            {
                OverviewCategoryPanel panel = Ui.Make<OverviewCategoryPanel>(overviewCategories[i] + "Panel", container, i == 0);
                typeof(OverviewPanel).GetField(overviewCategories[i].ToLower() + "Panel").SetValue(overviewPanel, panel);
                overviewPanel.panels.Add(panel.gameObject);
                panel.policiesScrollRect = OverviewList("Policies", panel.gameObject, out panel.templatePolicy);
                panel.situationsScrollRect = OverviewList("Situations", panel.gameObject, out panel.templateSituation);
                panel.overviewItemName = Ui.Text("OverviewItemName", panel.gameObject);
                panel.overviewItemDescription = Ui.Text("OverviewItemDescription", panel.gameObject);

                Toggle tab = Ui.Toggle(overviewCategories[i] + "Tab", overviewPanel.tabs.gameObject, null, null);
                tab.group = overviewPanel.tabs;
                tab.isOn = i == 0;
                tab.onValueChanged.AddPersistentListener(overviewPanel, "OnTabChange", panel.gameObject);
                Ui.Text("ClickedLabel", tab.gameObject, overviewCategories[i]).gameObject.SetActive(i == 0);
                Ui.Text("Label", tab.gameObject, overviewCategories[i]).gameObject.SetActive(i != 0);
                overviewPanel.notificationIcons.Add(Picture("NotificationIcon", tab.gameObject, false));
                overviewPanel.toggles.Add(tab.gameObject);
            }
            return overviewPanel;
        }

        /// <summary>A scroll view of policies or situations whose content holds the item template (TemplateOverviewItem).</summary>
        static ScrollRect OverviewList(string name, GameObject panel, out GameObject template)
        {
            ScrollRect scrollRect = Ui.Make<ScrollRect>(name, panel);
            TemplateOverviewItem item = Ui.Text("Template" + name, Ui.Make("Content", scrollRect.gameObject)).gameObject.AddComponent<TemplateOverviewItem>();
            item.notificationIcon = Picture("NotificationIcon", item.gameObject, false);
            item.selectedIcon = Picture("SelectedIcon", item.gameObject, false);
            item.gameObject.SetActive(false);
            template = item.gameObject;
            return scrollRect;
        }

        /// <summary>The hubs' buttons that open the information panels, and the overview button's notification pulse (made with the map).</summary>
        static void InformationButtons(InputManager inputManager, OverviewPanel overviewPanel)
        {
            foreach (GameObject state in new[] { inputManager.cityHubPanel.defaultCityHubState, inputManager.cityHubPanel.triggerCityHubState })
            {
                Ui.Button("CityInformation", state, "Information", inputManager.cityHubPanel, "OpenCityInformationPanel");
            }
            foreach (GameObject state in new[] { inputManager.countryHubPanel.defaultCountryHubState, inputManager.countryHubPanel.triggerCountryHubState })
            {
                Ui.Button("CountryInformation", state, "Information", inputManager.countryHubPanel, "OpenCountryInformationPanel");
            }
            overviewPanel.overviewPanelNotificationPulse = Ui.Make<Animator>("NotificationPulse", inputManager.overviewButton.gameObject, false).gameObject;
        }
    }
}
