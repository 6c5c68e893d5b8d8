/*
 * Builds one expandable list of journal entry rows and animates it. Rows are taken from
 * templateJournalEntryPool or cloned from templateJournalEntry. Their text gets codex keywords
 * wrapped in TextMeshPro link tags, coloured by each codex entry's isUserNotified flag. Unseen
 * journal entries light both a row icon and a list-level icon. ToggleExpand recomputes the content
 * height, sets expand or minimize, and clears all the icons; Update then animates the panel's
 * RectTransform height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JournalEntryParent : MonoBehaviour
{
	public JournalPanel journalPanel;
	public GameObject templateJournalEntry;
	public List<GameObject> templateJournalEntryPool;
	public List<GameObject> instantiatedJournalEntries = new List<GameObject>();
	public GameObject journalEntriesPanel;
	public float journalEntriesExpandSpeed = 10f;
	public bool isListExpanded;
	public float totalHeight;
	public bool expand;
	public bool minimize;
	/// <summary>
	/// Time.time when the current animation began; Update measures progress from it.
	/// </summary>
	public float startTime;
	public float expansionDuration = 1f;
	public GameObject journalNotificationIcon;
	public RectTransform journalEntriesPanelRectTransform;
	void Start()
	{
		journalEntriesPanelRectTransform = journalEntriesPanel.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Builds rows only while none exist. A call on a filled list does nothing, and later entries
	/// come in one at a time through AddJournalEntry.
	/// </summary>
	public void InstantiateJournalEntries(List<JournalEntry> journalEntries)
	{
		// If there are no instantiated journal entries (as in the panel is not initialized/instantiated yet)
		// then instantiate all the journal entries (when the game is first loaded)
		if (instantiatedJournalEntries.Count == 0)
		{
			foreach (var journalEntry in journalEntries)
			{
				InstantiateJournalEntry(journalEntry);
			}
		}
	}

	/// <summary>
	/// The height is the sum of each row's height plus spacing, then one more spacing and the top
	/// padding. Example: three 40-unit rows with spacing 5 and top padding 10 give 3×45 + 5 + 10 =
	/// 150.
	/// </summary>
	public void CalculateTotalHeight()
	{
		totalHeight = 0;
		float spacing = journalEntriesPanel.transform.Find("Viewport").Find("Content").GetComponent<VerticalLayoutGroup>().spacing;
		int padTop = journalEntriesPanel.transform.Find("Viewport").Find("Content").GetComponent<VerticalLayoutGroup>().padding.top;
		foreach (var journalEntry in instantiatedJournalEntries)
		{
			totalHeight += (journalEntry.GetComponent<RectTransform>().sizeDelta.y + spacing);
		}

		totalHeight += spacing;
		totalHeight += padTop;
	}

	private void Update()
	{
		// t is the elapsed time over expansionDuration. SmoothStep clamps it, so once t reaches 1
		// the height lands on the target.
		float t = (Time.time - startTime) / expansionDuration;

		if (expand && journalEntriesPanelRectTransform.sizeDelta.y <= totalHeight)
		{
			// Aiming 5 units past totalHeight lets the height reach or pass totalHeight, which is
			// the check that stops expanding. Minimizing aims at -5 so that it reaches 0 in the
			// same way.
			journalEntriesPanelRectTransform.sizeDelta = new Vector2(journalEntriesPanelRectTransform.sizeDelta.x,
				Mathf.SmoothStep(journalEntriesPanelRectTransform.sizeDelta.y, totalHeight + 5, t));
			if (journalEntriesPanelRectTransform.sizeDelta.y >= totalHeight) expand = false;
		}

		if (minimize && journalEntriesPanelRectTransform.sizeDelta.y >= 0)
		{
			journalEntriesPanelRectTransform.sizeDelta = new Vector2(journalEntriesPanelRectTransform.sizeDelta.x,
				Mathf.SmoothStep(journalEntriesPanelRectTransform.sizeDelta.y, -5, t));
			if (journalEntriesPanelRectTransform.sizeDelta.y <= 0) minimize = false;
		}
	}

	/// <summary>
	/// Resetting startTime restarts t at 0 for the new direction. The opposite flag is cleared, so
	/// the two animations don't run together after a toggle.
	/// </summary>
	public void ToggleExpand()
	{
		try
		{
			CalculateTotalHeight();

			startTime = Time.time;
			if (isListExpanded == false)
			{
				expand = true;
				minimize = false;
			}
			else
			{
				minimize = true;
				expand = false;
			}

			isListExpanded = !isListExpanded;

			DisableJournalNotificationIcon();
			DisableAllJournalEntryNotificationIcons();
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}
	/// <summary>
	/// Matches rows by name, which InstantiateJournalEntry sets to the description. The loop stops
	/// at the first matching row whose icon was off.
	/// </summary>
	public void ShowJournalEntryNotificationIcon(JournalEntry journalEntry)
	{
		try
		{
			foreach (var jeGO in instantiatedJournalEntries)
			{
				if (jeGO.name == journalEntry.journalEntryDescription)
				{
					GameObject notificationIcon = jeGO.transform.Find("NotificationIcon").gameObject;
					if (notificationIcon.activeSelf == false)
					{
						notificationIcon.SetActive(true);
						break;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	public void DisableJournalNotificationIcon()
	{
		try
		{
			if (journalNotificationIcon.activeSelf) journalNotificationIcon.SetActive(false);
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	public void EnableJournalNotificationIcon()
	{
		try
		{
			if (journalNotificationIcon.activeSelf == false) journalNotificationIcon.SetActive(true);
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	public void EnableJournalEntryNotificationIcon(GameObject journalEntry)
	{
		try
		{
			GameObject notificationIcon = journalEntry.transform.Find("NotificationIcon").gameObject;
			if (notificationIcon.activeSelf == false) notificationIcon.SetActive(true);

			DisableJournalNotificationIcon();
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	public void DisableJournalEntryNotificationIcon(GameObject journalEntry)
	{
		try
		{
			GameObject notificationIcon = journalEntry.transform.Find("NotificationIcon").gameObject;
			if (notificationIcon.activeSelf) notificationIcon.SetActive(false);
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	public void DisableAllJournalEntryNotificationIcons()
	{
		try
		{
			foreach (var jeGO in instantiatedJournalEntries)
			{
				GameObject notificationIcon = jeGO.transform.Find("NotificationIcon").gameObject;
				if (notificationIcon.activeSelf) notificationIcon.SetActive(false);
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	/// <summary>
	/// Makes this list and its panel visible before adding the row, so an entry added to a hidden
	/// list still shows.
	/// </summary>
	public void AddJournalEntry(JournalEntry journalEntry)
	{
		gameObject.SetActive(true);
		journalEntriesPanel.SetActive(true);
		InstantiateJournalEntry(journalEntry);
	}

	private void InstantiateJournalEntry(JournalEntry journalEntry)
	{
		try
		{
			GameObject journalEntryGameObject;
			// Pooled rows are reused first, taken from the front of the pool.
			if (templateJournalEntryPool.Count > 0)
			{
				journalEntryGameObject = templateJournalEntryPool[0];
				templateJournalEntryPool.RemoveAt(0);
			}
			else
			{
				journalEntryGameObject = Instantiate(templateJournalEntry);
			}

			journalEntryGameObject.transform.SetParent(templateJournalEntry.transform.parent);
			//make sure the scale is always 1
			journalEntryGameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

			journalEntryGameObject.SetActive(true);

			journalEntryGameObject.name = journalEntry.journalEntryDescription;
			string jed = journalEntry.journalEntryDescription;
			//search for keywords and replace them with links
			foreach (var entry in journalPanel.variableManager.allCodexEntriesSortedByKeyword)
			{
				// Keywords are tried longest first, and only the first matching keyword of each
				// codex entry is linked, so a longer phrase wins over a shorter keyword it
				// contains.
				foreach (var kw in entry.keywords.OrderByDescending(k => k.Length).ToList())
				{
					// The pattern needs word boundaries and rejects a keyword directly after '>'
					// or directly before ':' or '<'. This keeps text already wrapped in an
					// inserted color tag from being wrapped again. Codex entries that are not
					// enabled are skipped.
					if (Regex.IsMatch(jed, $@"\b(?<!>){Regex.Escape(kw)}(?!:)(?!<)\b") && !string.IsNullOrEmpty(kw) && entry.isEnabled)
					{
						// Every occurrence of the keyword is replaced. The read link colour is
						// used when the codex entry's isUserNotified is set, and the normal colour
						// otherwise.
						if (entry.isUserNotified)
						{
							jed = Regex.Replace(jed, $@"\b(?<!>){Regex.Escape(kw)}(?!:)(?!<)\b", $"<link><color=#{ColorUtility.ToHtmlStringRGB(journalPanel.conversationLogUI.linkReadColor)}>{kw}</color></link>");
							break;
						}
						jed = Regex.Replace(jed, $@"\b(?<!>){Regex.Escape(kw)}(?!:)(?!<)\b", $"<link><color=#{ColorUtility.ToHtmlStringRGB(journalPanel.conversationLogUI.linkNormalColor)}>{kw}</color></link>");
						break;
					}
				}
			}
			journalEntryGameObject.GetComponentInChildren<TextMeshProUGUI>(true).text = jed;

			if (journalEntry.isUserNotified == false)
			{
				// EnableJournalEntryNotificationIcon switches the list-level icon off, so the next
				// call has to come after it to turn that icon back on.
				EnableJournalEntryNotificationIcon(journalEntryGameObject);
				EnableJournalNotificationIcon();
			}

			instantiatedJournalEntries.Add(journalEntryGameObject);
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}
}
