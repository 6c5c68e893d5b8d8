using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Switches the codex between its four category tabs and opens single entries, keeping the browse
/// history in step. Each tab has an Open method that records a history step. It also has a
/// Navigate...FromBrowseHistory twin that sets the same view without touching the history, so back
/// and forward replay steps without adding new ones.
/// </summary>
public class CodexMain : MonoBehaviour
{
    /// <summary>
    /// Reference to the CodexPanel script.
    /// </summary>
    public CodexPanel codexPanel;

    /// <summary>
    /// Reference to the CodexEntryPanel script.
    /// </summary>
    public CodexEntryPanel codexEntryPanel;

    /// <summary>
    /// Reference to the VariableManager script.
    /// </summary>
    public VariableManager variableManager;

    /// <summary>
    /// Reference to the Characters panel that lists all discovered characters.
    /// </summary>
    public GameObject charactersPanel;

    /// <summary>
    /// Reference to the History panel that lists all discovered history entries.
    /// </summary>
    public GameObject historyPanel;

    /// <summary>
    /// Reference to the Locations panel that lists all discovered locations.
    /// </summary>
    public GameObject locationsPanel;

    /// <summary>
    /// Reference to the Organisations panel that lists all discovered organisations.
    /// </summary>
    public GameObject organisationsPanel;

    /// <summary>
    /// Reference to the Characters button's image.
    /// </summary>
    public Image charactersButtonImage;

    /// <summary>
    /// Reference to the History button's image.
    /// </summary>
    public Image historyButtonImage;

    /// <summary>
    /// Reference to the Locations button's image.
    /// </summary>
    public Image locationsButtonImage;

    /// <summary>
    /// Reference to the Organisations button's image.
    /// </summary>
    public Image organisationsButtonImage;

    /// <summary>
    /// Reference to the image of the Characters icon in the characters button.
    /// </summary>
    public Image charactersButtonIcon;

    /// <summary>
    /// Reference to the image of the History icon in the history button.
    /// </summary>
    public Image historyButtonIcon;

    /// <summary>
    /// Reference to the image of the Locations icon in the locations button.
    /// </summary>
    public Image locationsButtonIcon;

    /// <summary>
    /// Reference to the image of the Organisations icon in the organisations button.
    /// </summary>
    public Image organisationsButtonIcon;

    /// <summary>
    /// Reference to the Sprite asset of the active Characters button icon.
    /// </summary>
    public Sprite charactersButtonIconSpriteActive;

    /// <summary>
    /// Reference to the Sprite asset of the normal Characters button icon.
    /// </summary>
    public Sprite charactersButtonIconSpriteNormal;

    /// <summary>
    /// Reference to the Sprite asset of the active History button icon.
    /// </summary>
    public Sprite historyButtonIconSpriteActive;

    /// <summary>
    /// Reference to the Sprite asset of the normal History button icon.
    /// </summary>
    public Sprite historyButtonIconSpriteNormal;

    /// <summary>
    /// Reference to the Sprite asset of the active Locations button icon.
    /// </summary>
    public Sprite locationsButtonIconSpriteActive;

    /// <summary>
    /// Reference to the Sprite asset of the normal Locations button icon.
    /// </summary>
    public Sprite locationsButtonIconSpriteNormal;

    /// <summary>
    /// Reference to the Sprite asset of the active Organisations button icon.
    /// </summary>
    public Sprite organisationsButtonIconSpriteActive;

    /// <summary>
    /// Reference to the Sprite asset of the normal Organisations button icon.
    /// </summary>
    public Sprite organisationsButtonIconSpriteNormal;

    /// <summary>
    /// Reference to the active tab button's Sprite asset.
    /// </summary>
    public Sprite buttonSpriteActive;

    /// <summary>
    /// Reference to the normal tab button's Sprite asset.
    /// </summary>
    public Sprite buttonSpriteNormal;

    /// <summary>
    /// This function opens a specific codex entry in the Codex.
    /// </summary>
    public void GoToCodexEntry(string title)
    {
        // Any failure during lookup or display is logged by its stack trace and swallowed. The
        // current page then stays as it was instead of the exception reaching the UI event.
        try
        {
            bool isNewBrowseHistoryItem = false;

            // This value is passed as isTransitionInstant. The entry page slides in with animation
            // only when the codex is open on its main page. In every other case, such as a closed
            // codex or one already showing an entry, it switches instantly.
            if (codexPanel.isCodexPanelOn && codexPanel.isCodexMainPageOn)
            {
                isNewBrowseHistoryItem = false;
            }
            else
            {
                isNewBrowseHistoryItem = true;
            }

            // Titles match ignoring case under the current culture, but only enabled entries
            // qualify. A disabled or unknown title makes the whole method do nothing, and the
            // browse history is left unchanged.
            var theCodexEntry = codexPanel.allCodexEntries.Find(c => string.Equals(c.title, title, StringComparison.CurrentCultureIgnoreCase) && c.isEnabled == true);

            if (theCodexEntry != null)
            {
                // The topic object is matched by the entry's topicName and the button by the
                // stored title, both case-sensitive. If no topic object has that name,
                // GetComponent throws and the catch below only logs it.
                var codexEntryParent = codexPanel.codexTopicGameObjects.Find(ctgo => ctgo.name == theCodexEntry.topicName).GetComponent<CodexEntryParent>();
                var theCodexEntryButton = codexEntryParent.instantiatedCodexEntries.Find(ice => ice.name == theCodexEntry.title);
                // Opening an entry clears its unread marker on the list button.
                codexEntryParent.DisableCodexEntryNotificationIcon(theCodexEntryButton);
                codexEntryPanel.LoadCodexEntry(theCodexEntry);
                codexPanel.ShowCodexEntryPage(isNewBrowseHistoryItem);

                // Forward history past the current position is dropped before the new step is
                // pushed. The caller's title is recorded, not the stored entry title, so its
                // casing is what a later replay looks up again.
                codexPanel.codexPanelNavigation.ClearBrowseHistoryAfterCurrentBrowseIndex();
                codexPanel.codexPanelNavigation.AddToBrowseHistory(title);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function is used to load a codex entry from the browse history when using the back or forth buttons.
    /// </summary>
    public void NavigateToCodexEntryFromBrowseHistory(string title = null)
    {
        // Runs the same display steps as GoToCodexEntry but leaves the browse history untouched,
        // since this is the replay path for back and forward.
        try
        {
            bool isNewBrowseHistoryItem = false;

            // If no title is passed, the title is taken from the currently selected Codex Entry button.
            if (string.IsNullOrEmpty(title))
            {
                // Relies on the selected object being named with the entry title, as search-result
                // buttons are.
                title = EventSystem.current.currentSelectedGameObject.name;
            }

            if (codexPanel.isCodexPanelOn && codexPanel.isCodexMainPageOn)
            {
                isNewBrowseHistoryItem = false;
            }
            else
            {
                isNewBrowseHistoryItem = true;
            }

            // A title that matches no enabled entry throws on the next line. It is only logged,
            // and the view stays unchanged.
            var theCodexEntry = codexPanel.allCodexEntries.Find(c => string.Equals(c.title, title, StringComparison.CurrentCultureIgnoreCase) && c.isEnabled == true);
            var codexEntryParent = codexPanel.codexTopicGameObjects.Find(ctgo => ctgo.name == theCodexEntry.topicName).GetComponent<CodexEntryParent>();
            var theCodexEntryButton = codexEntryParent.instantiatedCodexEntries.Find(ice => ice.name == theCodexEntry.title);
            codexEntryParent.DisableCodexEntryNotificationIcon(theCodexEntryButton);
            codexEntryPanel.LoadCodexEntry(theCodexEntry);
            codexPanel.ShowCodexEntryPage(isNewBrowseHistoryItem);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }


    /// <summary>
    /// This function opens the Characters panel that contains all discovered characters in the game.
    /// </summary>
    public void OpenCharactersPanel()
    {
        // Exactly one category panel is active at a time. Panel, button background and icon change
        // together. Every tab method sets all four tabs, so the result never depends on which tab
        // was open before.
        charactersPanel.SetActive(true);
        historyPanel.SetActive(false);
        locationsPanel.SetActive(false);
        organisationsPanel.SetActive(false);

        charactersButtonImage.sprite = buttonSpriteActive;
        historyButtonImage.sprite = buttonSpriteNormal;
        locationsButtonImage.sprite = buttonSpriteNormal;
        organisationsButtonImage.sprite = buttonSpriteNormal;

        charactersButtonIcon.sprite = charactersButtonIconSpriteActive;
        historyButtonIcon.sprite = historyButtonIconSpriteNormal;
        locationsButtonIcon.sprite = locationsButtonIconSpriteNormal;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteNormal;

        // Choosing a tab while an entry is shown slides back to the main page; false means the
        // transition is animated.
        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        // Choosing a tab also leaves search mode, and HideSearchResults empties the search text.
        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }

        // The fixed name recorded here identifies this tab in the browse history.
        codexPanel.codexPanelNavigation.ClearBrowseHistoryAfterCurrentBrowseIndex();
        codexPanel.codexPanelNavigation.AddToBrowseHistory("Characters");
    }

    /// <summary>
    /// This function is used to load the Characters panel from the browse history when using the back or forth buttons.
    /// </summary>
    public void NavigateToCharactersPanelFromBrowseHistory()
    {
        // Same view as OpenCharactersPanel without the two history calls, so replaying does not
        // push new history.
        charactersPanel.SetActive(true);
        historyPanel.SetActive(false);
        locationsPanel.SetActive(false);
        organisationsPanel.SetActive(false);

        charactersButtonImage.sprite = buttonSpriteActive;
        historyButtonImage.sprite = buttonSpriteNormal;
        locationsButtonImage.sprite = buttonSpriteNormal;
        organisationsButtonImage.sprite = buttonSpriteNormal;

        charactersButtonIcon.sprite = charactersButtonIconSpriteActive;
        historyButtonIcon.sprite = historyButtonIconSpriteNormal;
        locationsButtonIcon.sprite = locationsButtonIconSpriteNormal;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteNormal;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }
    }

    /// <summary>
    /// This function opens the History panel that contains all discovered history entries in the game.
    /// </summary>
    public void OpenHistoryPanel()
    {
        // Same pattern as OpenCharactersPanel, with History as the only active tab.
        charactersPanel.SetActive(false);
        historyPanel.SetActive(true);
        locationsPanel.SetActive(false);
        organisationsPanel.SetActive(false);

        charactersButtonImage.sprite = buttonSpriteNormal;
        historyButtonImage.sprite = buttonSpriteActive;
        locationsButtonImage.sprite = buttonSpriteNormal;
        organisationsButtonImage.sprite = buttonSpriteNormal;

        charactersButtonIcon.sprite = charactersButtonIconSpriteNormal;
        historyButtonIcon.sprite = historyButtonIconSpriteActive;
        locationsButtonIcon.sprite = locationsButtonIconSpriteNormal;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteNormal;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }

        // Drops forward history and records this tab as "History".
        codexPanel.codexPanelNavigation.ClearBrowseHistoryAfterCurrentBrowseIndex();
        codexPanel.codexPanelNavigation.AddToBrowseHistory("History");
    }

    /// <summary>
    /// This function is used to load the History panel from the browse history when using the back or forth buttons.
    /// </summary>
    public void NavigateToHistoryPanelFromBrowseHistory()
    {
        // Same view as OpenHistoryPanel without the history calls.
        charactersPanel.SetActive(false);
        historyPanel.SetActive(true);
        locationsPanel.SetActive(false);
        organisationsPanel.SetActive(false);

        charactersButtonImage.sprite = buttonSpriteNormal;
        historyButtonImage.sprite = buttonSpriteActive;
        locationsButtonImage.sprite = buttonSpriteNormal;
        organisationsButtonImage.sprite = buttonSpriteNormal;

        charactersButtonIcon.sprite = charactersButtonIconSpriteNormal;
        historyButtonIcon.sprite = historyButtonIconSpriteActive;
        locationsButtonIcon.sprite = locationsButtonIconSpriteNormal;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteNormal;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }
    }

    /// <summary>
    /// This function opens the Locations panel that contains all discovered locations in the game.
    /// </summary>
    public void OpenLocationsPanel()
    {
        // Same pattern as OpenCharactersPanel, with Locations as the only active tab.
        charactersPanel.SetActive(false);
        historyPanel.SetActive(false);
        locationsPanel.SetActive(true);
        organisationsPanel.SetActive(false);

        charactersButtonImage.sprite = buttonSpriteNormal;
        historyButtonImage.sprite = buttonSpriteNormal;
        locationsButtonImage.sprite = buttonSpriteActive;
        organisationsButtonImage.sprite = buttonSpriteNormal;

        charactersButtonIcon.sprite = charactersButtonIconSpriteNormal;
        historyButtonIcon.sprite = historyButtonIconSpriteNormal;
        locationsButtonIcon.sprite = locationsButtonIconSpriteActive;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteNormal;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }

        // Drops forward history and records this tab as "Locations".
        codexPanel.codexPanelNavigation.ClearBrowseHistoryAfterCurrentBrowseIndex();
        codexPanel.codexPanelNavigation.AddToBrowseHistory("Locations");
    }

    /// <summary>
    /// This function is used to load the Locations panel from the browse history when using the back or forth buttons.
    /// </summary>
    public void NavigateToLocationsPanelFromBrowseHistory()
    {
        // Same view as OpenLocationsPanel without the history calls.
        charactersPanel.SetActive(false);
        historyPanel.SetActive(false);
        locationsPanel.SetActive(true);
        organisationsPanel.SetActive(false);

        charactersButtonImage.sprite = buttonSpriteNormal;
        historyButtonImage.sprite = buttonSpriteNormal;
        locationsButtonImage.sprite = buttonSpriteActive;
        organisationsButtonImage.sprite = buttonSpriteNormal;

        charactersButtonIcon.sprite = charactersButtonIconSpriteNormal;
        historyButtonIcon.sprite = historyButtonIconSpriteNormal;
        locationsButtonIcon.sprite = locationsButtonIconSpriteActive;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteNormal;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }
    }

    /// <summary>
    /// This function opens the Organisations panel that contains all discovered organisations in the game.
    /// </summary>
    public void OpenOrganisationsPanel()
    {
        // Same pattern as OpenCharactersPanel, with Organisations as the only active tab.
        charactersPanel.SetActive(false);
        historyPanel.SetActive(false);
        locationsPanel.SetActive(false);
        organisationsPanel.SetActive(true);

        charactersButtonImage.sprite = buttonSpriteNormal;
        historyButtonImage.sprite = buttonSpriteNormal;
        locationsButtonImage.sprite = buttonSpriteNormal;
        organisationsButtonImage.sprite = buttonSpriteActive;

        charactersButtonIcon.sprite = charactersButtonIconSpriteNormal;
        historyButtonIcon.sprite = historyButtonIconSpriteNormal;
        locationsButtonIcon.sprite = locationsButtonIconSpriteNormal;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteActive;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }

        // Drops forward history and records this tab as "Organisations".
        codexPanel.codexPanelNavigation.ClearBrowseHistoryAfterCurrentBrowseIndex();
        codexPanel.codexPanelNavigation.AddToBrowseHistory("Organisations");
    }

    /// <summary>
    /// This function is used to load the Organisations panel from the browse history when using the back or forth buttons.
    /// </summary>
    public void NavigateToOrganisationsPanelFromBrowseHistory()
    {
        // Same view as OpenOrganisationsPanel without the history calls.
        charactersPanel.SetActive(false);
        historyPanel.SetActive(false);
        locationsPanel.SetActive(false);
        organisationsPanel.SetActive(true);

        charactersButtonImage.sprite = buttonSpriteNormal;
        historyButtonImage.sprite = buttonSpriteNormal;
        locationsButtonImage.sprite = buttonSpriteNormal;
        organisationsButtonImage.sprite = buttonSpriteActive;

        charactersButtonIcon.sprite= charactersButtonIconSpriteNormal;
        historyButtonIcon.sprite= historyButtonIconSpriteNormal;
        locationsButtonIcon.sprite= locationsButtonIconSpriteNormal;
        organisationsButtonIcon.sprite = organisationsButtonIconSpriteActive;

        if (codexPanel.isCodexEntryPageOn)
        {
            codexPanel.ShowCodexMainPage(false);
        }

        if (codexPanel.codexSearchBar.isShowingSearchResults)
        {
            codexPanel.codexSearchBar.HideSearchResults();
        }
    }
}
