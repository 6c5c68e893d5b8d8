/*
 * Keeps the codex entry list in step with Dialogue System Lua variables and drives the codex UI
 * from those changes. Start loads the entries through VariableManager. InitializePanelVariables
 * then sets each entry's isEnabled from its condition variable without raising notifications, and
 * CheckForCodexEntries later adds or removes entries whose variable has changed since.
 * AddCodexEntry and RemoveCodexEntry both rebuild the matching topic's row list from
 * GetCodexEntriesByTopicName and light pulses and icons. The isEnabled and isUserNotified flags
 * are saved back through VariableManager, and the animator triggers switch between the main page
 * and the entry page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyBox;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CodexPanel : MonoBehaviour
{
	/// <summary>
	/// Loaded in Start. The same CodexEntry objects are changed by the add and remove paths, read
	/// by CodexSearchBar, and saved after each pass.
	/// </summary>
	public List<CodexEntry> allCodexEntries = new List<CodexEntry>();

	/// <summary>
	/// While true, ShowNotificationPulse does nothing, because the user is already looking at the
	/// panel.
	/// </summary>
	public bool isCodexPanelOn;
	public bool isCodexMainPageOn;
	public bool isCodexEntryPageOn;
	public GameObject codexPanelContainer;
	public RightPanel rightPanel;
	public GameObject codexMain;
	public CodexPanelNavigation codexPanelNavigation;
	public CodexEntryImages codexEntryImages;
	public CodexSearchBar codexSearchBar;
	public GameObject codexPanelNotificationPulse;
	public VariableManager variableManager;
	public ConversationLogUI conversationLogUI;
	public NewsPanel newsPanel;
	public List<GameObject> codexCategoryTabButtons;
	public List<GameObject> codexTopicGameObjects;
	private NotificationPanel notificationPanel;
	private Animator animator;
	/// <summary>
	/// Any exception is logged and the remaining steps of the block are skipped.
	/// </summary>
	private void Start()
	{
		try
		{
			allCodexEntries = variableManager.LoadCodexEntries();
			codexEntryImages.InitializeCodexEntryImages(allCodexEntries);
			notificationPanel = GameObject.Find("NotificationPanel").GetComponent<NotificationPanel>();
			animator = GetComponent<Animator>();
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	/// <summary>
	/// isUserNotified is set before AddCodexEntry, so entries that are already unlocked on load
	/// raise no notification. Every entry's title is appended to the navigation paths whether it is
	/// enabled or not, and the flags are saved once at the end.
	/// </summary>
	public void InitializePanelVariables()
	{
		foreach (CodexEntry cE in allCodexEntries)
		{
			if (!string.IsNullOrEmpty(cE.conditionVariable) && DialogueLua.GetVariable(cE.conditionVariable).AsBool)
			{
				cE.isEnabled = true;
				cE.isUserNotified = true;
				AddCodexEntry(cE);
			}
			else
			{
				cE.isEnabled = false;
			}

			codexPanelNavigation.codexPaths.Add(cE.title);
		}
		variableManager.SaveCodexEntries(allCodexEntries);
	}

	/// <summary>
	/// StartCoroutine runs the coroutine up to its first yield before returning, so this save holds
	/// only the changes made so far. The coroutine saves again after its last entry.
	/// </summary>
	public void CheckForCodexEntries()
	{
		try
		{
			StartCoroutine(WaitAndCheckForCodexEntries());
			variableManager.SaveCodexEntries(allCodexEntries);
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	/// <summary>
	/// Compares each entry's stored isEnabled with its current Lua variable. A change from false to
	/// true adds the entry, and a change from true to false removes it. Entries without a variable,
	/// or with no change, are skipped. Yielding after each change spreads the UI rebuilds over
	/// frames, one change per frame.
	/// </summary>
	private IEnumerator WaitAndCheckForCodexEntries()
	{
		foreach (CodexEntry cE in allCodexEntries)
		{
			if (!cE.isEnabled && !string.IsNullOrEmpty(cE.conditionVariable) && DialogueLua.GetVariable(cE.conditionVariable).AsBool)
			{
				AddCodexEntry(cE);
				cE.isEnabled = true;
				yield return null;
			}
			else if (cE.isEnabled && !string.IsNullOrEmpty(cE.conditionVariable) && !DialogueLua.GetVariable(cE.conditionVariable).AsBool)
			{
				RemoveCodexEntry(cE);
				cE.isEnabled = false;
				yield return null;
			}
		}
		variableManager.SaveCodexEntries(allCodexEntries);
	}

	/// <summary>
	/// Rebuilds the whole row list for the entry's topic instead of inserting one row, so order and
	/// contents come from GetCodexEntriesByTopicName. Notifications fire only while isUserNotified
	/// is false, and the flag is then set, so a repeat call stays silent.
	/// </summary>
	public void AddCodexEntry(CodexEntry codexEntry)
	{
		try
		{
			if (codexEntry == null) return;
			foreach (var topicGO in codexTopicGameObjects)
			{
				if (topicGO.name == codexEntry.topicName)
				{
					// The sibling right after the topic object is shown together with it, and both
					// are switched on if either one is hidden.
					if (!topicGO.activeSelf || !topicGO.transform.parent.GetChild(topicGO.transform.GetSiblingIndex() + 1).gameObject.activeSelf)
					{
						topicGO.SetActive(true);
						topicGO.transform.parent.GetChild(topicGO.transform.GetSiblingIndex() + 1).gameObject.SetActive(true);
					}

					if (topicGO.GetComponent<CodexEntryParent>().instantiatedCodexEntries.Count > 0)
					{
						foreach (GameObject codexEntryGO in topicGO.GetComponent<CodexEntryParent>().instantiatedCodexEntries)
						{
							DestroyImmediate(codexEntryGO);
						}

						topicGO.GetComponent<CodexEntryParent>().instantiatedCodexEntries.Clear();
					}
					topicGO.GetComponent<CodexEntryParent>().InstantiateCodexEntries(GetCodexEntriesByTopicName(topicGO.name));
					// A list that is already open gets its height recomputed and is expanded
					// again, so the rebuilt rows fit.
					if (topicGO.GetComponent<CodexEntryParent>().isListExpanded == true)
					{
						topicGO.GetComponent<CodexEntryParent>().CalculateTotalHeight();
						topicGO.GetComponent<CodexEntryParent>().expand = true;
					}
				}
			}

			if (!codexEntry.isUserNotified)
			{
				ShowNotificationPulse();
				ShowNotificationForCodexEntry(codexEntry);
				ShowNotificationPulseForCategory(codexEntry);
				notificationPanel.ShowNotification("Codex Entry Added", codexEntry.title);
				codexEntry.isUserNotified = true;
				//get the actual codex entry in the list and set isUserNotified = true;
				allCodexEntries.FirstOrDefault(ace => ace == codexEntry).isUserNotified = true;
			}

			if (conversationLogUI != null)
			{
				conversationLogUI.UpdateConversationLinksAfterEnableCodexEntry(codexEntry.keywords);
			}

			if (newsPanel != null)
			{
				newsPanel.UpdateAllNewsLinksAfterEnableCodexEntry(codexEntry.keywords);
			}
		}
		catch (Exception ex)
		{
			Log.Error("Parameter: " + codexEntry.title);
			Log.Error(ex.StackTrace);
		}
	}

	/// <summary>
	/// The removed entry drops out of the rebuilt list because its Lua variable is now false.
	/// Unlike AddCodexEntry, the notifications here are raised on every call. Every entry that
	/// shares the removed entry's condition variable is then marked as notified.
	/// </summary>
	public void RemoveCodexEntry(CodexEntry codexEntry)
	{
		try
		{
			if (codexEntry == null) return;
			foreach (var topicGO in codexTopicGameObjects)
			{
				if (topicGO.name == codexEntry.topicName)
				{
					if (topicGO.GetComponent<CodexEntryParent>().instantiatedCodexEntries.Count > 0)
					{
						foreach (GameObject codexEntryGO in topicGO.GetComponent<CodexEntryParent>().instantiatedCodexEntries)
						{
							DestroyImmediate(codexEntryGO);
						}

						topicGO.GetComponent<CodexEntryParent>().instantiatedCodexEntries.Clear();
					}
					topicGO.GetComponent<CodexEntryParent>().InstantiateCodexEntries(GetCodexEntriesByTopicName(topicGO.name));

					if (topicGO.GetComponent<CodexEntryParent>().isListExpanded == true)
					{
						topicGO.GetComponent<CodexEntryParent>().CalculateTotalHeight();
						topicGO.GetComponent<CodexEntryParent>().expand = true;
					}

					notificationPanel.ShowNotification("Codex Entry Updated", codexEntry.title);
					ShowNotificationPulse();
					ShowNotificationForCodexEntry(codexEntry);
					ShowNotificationPulseForCategory(codexEntry);

					foreach (var codexEntryInList in allCodexEntries)
					{
						if (codexEntryInList.conditionVariable == codexEntry.conditionVariable)
						{
							codexEntryInList.isUserNotified = true;
							allCodexEntries.FirstOrDefault(ace => ace == codexEntry).isUserNotified = true;
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Log.Error("Parameter: " + codexEntry.title);
			Log.Error(ex.StackTrace);
		}
	}
	/// <summary>
	/// Returns the topic's entries whose condition variable is currently true in Lua, in
	/// allCodexEntries order. On an exception it logs the error and returns null.
	/// </summary>
	public List<CodexEntry> GetCodexEntriesByTopicName(string topicName)
	{
		try
		{
			return allCodexEntries.FindAll(c => c.topicName == topicName && !string.IsNullOrEmpty(c.conditionVariable) && DialogueLua.GetVariable(c.conditionVariable).AsBool);
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
			return null;
		}
	}
	/// <summary>
	/// The page flags change before the try, so they flip even if the animator call fails. The
	/// Instant triggers jump to the page, while the Switch triggers animate the change.
	/// </summary>
	public void ShowCodexEntryPage(bool isTransitionInstant)
	{
		isCodexEntryPageOn = true;
		isCodexMainPageOn = false;
		try
		{
			if (isTransitionInstant)
			{
				ResetTriggers();
				animator.SetTrigger("InstantRight");
			}
			else
			{
				ResetTriggers();
				animator.SetTrigger("SwitchRight");
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	public void ShowCodexMainPage(bool isTransitionInstant)
	{
		isCodexMainPageOn = true;
		isCodexEntryPageOn = false;
		try
		{
			if (isTransitionInstant)
			{
				ResetTriggers();
				animator.SetTrigger("InstantLeft");
			}
			else
			{
				ResetTriggers();
				animator.SetTrigger("SwitchLeft");
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}
	public void ShowNotificationPulse()
	{
		try
		{
			if (isCodexPanelOn == false)
			{
				codexPanelNotificationPulse.SetActive(true);
				codexPanelNotificationPulse.GetComponent<Animator>().SetTrigger("Pulsate");
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}
	/// <summary>
	/// Lights the tab pulse for the entry's category unless that category's panel is already open.
	/// Tab indexes are Characters 0, History 1, Locations 2 and Organisations 3; any other category
	/// name does nothing.
	/// </summary>
	public void ShowNotificationPulseForCategory(CodexEntry codexEntry)
	{
		try
		{
			switch (codexEntry.categoryName)
			{
				case "Characters":
					if (codexMain.GetComponent<CodexMain>().charactersPanel.activeSelf) break;
					codexCategoryTabButtons[0].transform.Find("NotificationPulse").gameObject.SetActive(true);
					break;
				case "History":
					if (codexMain.GetComponent<CodexMain>().historyPanel.activeSelf) break;
					codexCategoryTabButtons[1].transform.Find("NotificationPulse").gameObject.SetActive(true);
					break;
				case "Locations":
					if (codexMain.GetComponent<CodexMain>().locationsPanel.activeSelf) break;
					codexCategoryTabButtons[2].transform.Find("NotificationPulse").gameObject.SetActive(true);
					break;
				case "Organisations":
					if (codexMain.GetComponent<CodexMain>().organisationsPanel.activeSelf) break;
					codexCategoryTabButtons[3].transform.Find("NotificationPulse").gameObject.SetActive(true);
					break;
				default:
					break;
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	/// <summary>
	/// Switches on the topic's own NotificationIcon child, then has the topic's CodexEntryParent
	/// mark the entry's row.
	/// </summary>
	public void ShowNotificationForCodexEntry(CodexEntry codexEntry)
	{
		try
		{
			foreach (var topicGO in codexTopicGameObjects)
			{
				if (topicGO.name == codexEntry.topicName)
				{
					GameObject notificationIcon = topicGO.transform.Find("NotificationIcon").gameObject;
					if (notificationIcon.activeSelf == false) notificationIcon.SetActive(true);
					topicGO.GetComponent<CodexEntryParent>().ShowCodexEntryNotificationIcon(codexEntry);
				}
			}
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}

	/// <summary>
	/// Clearing all four triggers keeps a trigger that was set earlier but not yet consumed from
	/// firing after the new one.
	/// </summary>
	private void ResetTriggers()
	{
		try
		{
			animator.ResetTrigger("InstantRight");
			animator.ResetTrigger("InstantLeft");
			animator.ResetTrigger("SwitchRight");
			animator.ResetTrigger("SwitchLeft");
		}
		catch (Exception ex)
		{
			Log.Error(ex.StackTrace);
		}
	}
}
