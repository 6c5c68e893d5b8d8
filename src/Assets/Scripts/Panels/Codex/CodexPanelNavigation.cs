/*
 * Keeps a browser-style history of codex locations stored as strings: a category name, "Search",
 * or an entry title. currentBrowseIndex points at the current item in that history. Back and
 * Forward replay a stored path through NavigateToPath, which routes it to CodexMain or to the
 * search bar. SetBrowseButtonStates enables each button from where the index sits in the list.
 * Start seeds the history with "Characters", which keeps Last() in AddToBrowseHistory from running
 * on an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CodexPanelNavigation : MonoBehaviour
{
	public CodexPanel codexPanel;
	public List<string> codexPaths;
	public int currentBrowseIndex;
	public List<string> browseHistory;
	public Button homeButton;
	public Button backButton;
	public Button forwardButton;
	private CodexMain codexMain;
	void Start()
	{
		backButton.interactable = false;
		forwardButton.interactable = false;
		homeButton.interactable = true;
		browseHistory.Add("Characters");
		codexPaths.Add("Characters");
		codexPaths.Add("Locations");
		codexPaths.Add("Organisations");
		codexPaths.Add("History");
		codexMain = codexPanel.codexMain.GetComponent<CodexMain>();
	}

	public void NavigateToPath(string path)
	{
		switch (path)
		{
			case "Characters":
				codexMain.NavigateToCharactersPanelFromBrowseHistory();
				break;
			case "Locations":
				codexMain.NavigateToLocationsPanelFromBrowseHistory();
				break;
			case "Organisations":
				codexMain.NavigateToOrganisationsPanelFromBrowseHistory();
				break;
			case "History":
				codexMain.NavigateToHistoryPanelFromBrowseHistory();
				break;
			case "Search":
				codexPanel.codexSearchBar.NavigateToSearchResults();
				break;
			default:
				// Any string that is not a category or "Search" is taken as a codex entry title.
				codexMain.NavigateToCodexEntryFromBrowseHistory(path);
				break;
		}

		SetBrowseButtonStates();
	}

	/// <summary>
	/// A path equal to the last item is not added again, but the index still moves to the end.
	/// </summary>
	public void AddToBrowseHistory(string path = null)
	{
		if (browseHistory.Last() != path)
			browseHistory.Add(path);

		currentBrowseIndex = browseHistory.Count - 1;
		SetBrowseButtonStates();
	}

	/// <summary>
	/// Example: with index 1 and 4 items, RemoveRange(2, 2) leaves only the first two.
	/// </summary>
	public void ClearBrowseHistoryAfterCurrentBrowseIndex()
	{
		if (currentBrowseIndex + 1 < browseHistory.Count)
			browseHistory.RemoveRange(currentBrowseIndex + 1, browseHistory.Count - currentBrowseIndex - 1);
	}

	public void HomeButton()
	{
		if (codexPanel.isCodexEntryPageOn) codexPanel.ShowCodexMainPage(false);

		if (codexMain.charactersPanel.activeSelf) AddToBrowseHistory("Characters");
		else if (codexMain.historyPanel.activeSelf) AddToBrowseHistory("History");
		else if (codexMain.organisationsPanel.activeSelf) AddToBrowseHistory("Organisations");
		else if (codexMain.locationsPanel.activeSelf) AddToBrowseHistory("Locations");

		SetBrowseButtonStates();
	}

	/// <summary>
	/// NavigateToPath sets the buttons using the old index, so they are set again after the
	/// decrement.
	/// </summary>
	public void BackButton()
	{
		if (currentBrowseIndex - 1 >= 0)
		{
			NavigateToPath(browseHistory[currentBrowseIndex - 1]);
			currentBrowseIndex--;
			SetBrowseButtonStates();
		}
	}

	public void ForwardButton()
	{
		if (currentBrowseIndex + 1 < browseHistory.Count)
		{
			NavigateToPath(browseHistory[currentBrowseIndex + 1]);
			currentBrowseIndex++;
			SetBrowseButtonStates();
		}
	}

	private void SetBrowseButtonStates()
	{
		if (currentBrowseIndex > 0) backButton.interactable = true;
		else backButton.interactable = false;
		if (currentBrowseIndex < browseHistory.Count - 1) forwardButton.interactable = true;
		else forwardButton.interactable = false;
	}
}
