/*
 * Filters enabled codex entries by a typed query and shows one clickable row per match in place of
 * the category tabs. OnValueChanged switches between the results view and the categories view, and
 * it rebuilds the rows from scratch each time. Showing results records "Search" in the navigation
 * history, which NavigateToSearchResults reopens later. Each row is a copy of templateCodexEntry
 * named after the entry title, and the row's click handler uses that name to open the entry.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CodexSearchBar : MonoBehaviour
{
	public bool isShowingSearchResults;
	public CodexPanel codexPanel;
	public GameObject categories;
	public GameObject tabButtonsPanel;
	public GameObject searchResults;
	public TMP_InputField inputField;
	public GameObject clearSearchButton;
	public GameObject templateCodexEntry;
	public List<GameObject> instantiatedCodexEntries;
	private CodexMain codexMain;
	void Start()
	{
		codexMain = codexPanel.codexMain.GetComponent<CodexMain>();
	}

	/// <summary>
	/// Results are cleared and rebuilt on every change. The query is lowercased here, and titles
	/// and keywords are lowercased during the search, so matching ignores case.
	/// </summary>
	public void OnValueChanged(string searchValue)
	{
		if (!string.IsNullOrEmpty(searchValue))
		{
			ShowSearchResults();
			ClearSearchResults();
			SearchCodexEntries(searchValue.ToLower());
		}
		else
		{
			HideSearchResults();
			ClearSearchResults();
		}
	}

	/// <summary>
	/// Reached from browse history. It does nothing while the input box is empty.
	/// </summary>
	public void NavigateToSearchResults()
	{
		if (!string.IsNullOrEmpty(inputField.text))
		{
			isShowingSearchResults = true;
			clearSearchButton.SetActive(true);
			categories.SetActive(false);
			tabButtonsPanel.SetActive(false);
			searchResults.SetActive(true);

			if (codexPanel.isCodexEntryPageOn) codexPanel.ShowCodexMainPage(false);
		}
	}

	public void ShowSearchResults()
	{
		isShowingSearchResults = true;
		clearSearchButton.SetActive(!string.IsNullOrEmpty(inputField.text));
		categories.SetActive(false);
		tabButtonsPanel.SetActive(false);
		searchResults.SetActive(true);
		// Runs on each keystroke, but AddToBrowseHistory keeps only one "Search" in a row.
		codexPanel.codexPanelNavigation.AddToBrowseHistory("Search");
	}

	public void HideSearchResults()
	{
		isShowingSearchResults = false;
		clearSearchButton.SetActive(!string.IsNullOrEmpty(inputField.text));
		categories.SetActive(true);
		tabButtonsPanel.SetActive(true);
		searchResults.SetActive(false);
		inputField.text = "";
	}

	/// <summary>
	/// An entry matches on its title or on any keyword. Several matching keywords each ask for a
	/// button, but InstantiateCodexEntryButton skips titles that already have a row.
	/// </summary>
	private void SearchCodexEntries(string searchValue)
	{
		foreach (var codexEntry in codexPanel.allCodexEntries)
		{
			if (codexEntry.isEnabled)
			{
				if (codexEntry.title.ToLower().Contains(searchValue))
				{
					InstantiateCodexEntryButton(codexEntry);
				}
				else
				{
					foreach (var keyword in codexEntry.keywords)
					{
						if (keyword.ToLower().Contains(searchValue))
						{
							InstantiateCodexEntryButton(codexEntry);
						}
					}
				}
			}
		}
	}

	private void ClearSearchResults()
	{
		foreach (GameObject ice in instantiatedCodexEntries)
			DestroyImmediate(ice);

		instantiatedCodexEntries.Clear();
	}

	private void InstantiateCodexEntryButton(CodexEntry codexEntry)
	{
		try
		{
			// Example: searching "an" against an entry whose two keywords both contain it produces
			// one row, not two.
			if (instantiatedCodexEntries.Find(ice => ice.name == codexEntry.title) == null)
			{
				GameObject instantiatedCodexEntry = Instantiate(templateCodexEntry);
				// SetParent keeps world scale by default, so the local scale is set back to 1
				// afterwards.
				instantiatedCodexEntry.transform.SetParent(templateCodexEntry.transform.parent);

				instantiatedCodexEntry.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
				instantiatedCodexEntry.SetActive(true);
				instantiatedCodexEntry.name = codexEntry.title;
				instantiatedCodexEntry.GetComponentInChildren<TextMeshProUGUI>(true).text = codexEntry.title;
				instantiatedCodexEntries.Add(instantiatedCodexEntry);
			}
		}
		catch (System.Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}
}
