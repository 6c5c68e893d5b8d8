/*
 * Shows journal entries in collapsible groups, one group per game turn, driven by Dialogue System
 * Lua condition variables. Entries are loaded through variableManager in Start.
 * InitializeJournalPanel rebuilds every group from current variable values, while
 * CheckForJournalEntries later adds only entries whose condition has newly become true.
 * AddJournalEntry sends one entry to the group whose GameObject name matches its turn label, skips
 * duplicates, re-expands an open group and fires the notification pulse once per entry. Entry
 * flags are saved back through variableManager after each pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JournalPanel : MonoBehaviour
{
    /// <summary>
    /// Set by RightPanel when the journal tab is pressed; while true the notification pulse is
    /// suppressed and open groups re-expand when entries arrive.
    /// </summary>
    public bool isJournalPanelOn;
    public GameObject content;
    public List<JournalEntry> allJournalEntries;
    public VariableManager variableManager;
    public ConversationLogUI conversationLogUI;
    public GameObject journalPanelNotificationPulse;
    /// <summary>
    /// Group objects, each named with a turn label such as "Turn03" and carrying a
    /// JournalEntryParent component; entries are matched to them by that name.
    /// </summary>
    public List<GameObject> journalEntryParents = new List<GameObject>();

    void Start()
    {
        // If loading throws, only the stack trace is logged and allJournalEntries keeps its
        // serialized value.
        try
        {
            allJournalEntries = variableManager.LoadJournalEntries();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void InitializeJournalPanel()
    {
        // Marks each entry enabled or not from its condition variable; an entry with no condition
        // variable is always disabled. isUserNotified is set before AddJournalEntry so restored
        // entries raise no pulse.
        foreach (var je in allJournalEntries)
        {
            if (!string.IsNullOrEmpty(je.conditionVariable) && DialogueLua.GetVariable(je.conditionVariable).AsBool)
            {
                je.isEnabled = true;
                je.isUserNotified = true;
                AddJournalEntry(je);
            }
            else
            {
                je.isEnabled = false;
            }
        }

        // This second pass rebuilds each group from scratch. It collects that turn's entries whose
        // condition is true and hands them over together, or hides the group and its parent object
        // when there are none.
        foreach (var journalEntryParent in journalEntryParents)
        {
            var journalEntries = new List<JournalEntry>();
            foreach(var je in allJournalEntries)
            {
                if(journalEntryParent.name == ConvertJournalEntryTurnNoToDate(je.turnNo) && !string.IsNullOrEmpty(je.conditionVariable))
                    if (DialogueLua.GetVariable(je.conditionVariable).AsBool)
                    {
                        journalEntries.Add(je);
                    }
            }

            if (journalEntries.Count > 0)
            {
                journalEntryParent.transform.parent.gameObject.SetActive(true);
                journalEntryParent.SetActive(true);
                journalEntryParent.GetComponent<JournalEntryParent>().journalEntriesPanel.SetActive(true);
                journalEntryParent.GetComponent<JournalEntryParent>().InstantiateJournalEntries(journalEntries);
                journalEntries.Clear();
            }
            else
            {
                journalEntryParent.transform.parent.gameObject.SetActive(false);
                journalEntryParent.SetActive(false);
                journalEntryParent.GetComponent<JournalEntryParent>().journalEntriesPanel.SetActive(false);
            }
        }

        // Persists the enabled and notified flags set above.
        variableManager.SaveJournalEntries(allJournalEntries);
    }

    public void CheckForJournalEntries() 
    {
        try
        {
            // StartCoroutine runs the coroutine up to its first yield before returning, so this
            // save captures only the entries handled so far; the coroutine saves again when it
            // finishes.
            StartCoroutine(WaitAndCheckForJournalEntries());
            variableManager.SaveJournalEntries(allJournalEntries);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Enables each entry that is still disabled and whose condition is now true, yielding one
    /// frame after each so additions spread across frames. Entries already enabled are not re-added
    /// here.
    /// </summary>
    IEnumerator WaitAndCheckForJournalEntries()
    {
        foreach (var journalEntry in allJournalEntries)
        {
            if (!journalEntry.isEnabled && !string.IsNullOrEmpty(journalEntry.conditionVariable))
                if (DialogueLua.GetVariable(journalEntry.conditionVariable).AsBool)
                {
                    AddJournalEntry(journalEntry);
                    journalEntry.isEnabled = true;
                    yield return null;
                }
        }
        variableManager.SaveJournalEntries(allJournalEntries);
    }

    public void AddJournalEntry(JournalEntry journalEntry)
    {
        try
        {
            foreach (var journalEntryParent in journalEntryParents)
            {
                // Matches by turn label, then skips the entry if the group already has an
                // instantiated entry named after this entry's description, so a second call for
                // the same entry adds nothing.
                if (journalEntry != null && journalEntryParent.name == ConvertJournalEntryTurnNoToDate(journalEntry.turnNo))
                    if (journalEntryParent.GetComponent<JournalEntryParent>().instantiatedJournalEntries
                        .Find(ije => ije.name == journalEntry.journalEntryDescription) == null)
                    {
                        journalEntryParent.transform.parent.gameObject.SetActive(true);
                        journalEntryParent.SetActive(true);
                        journalEntryParent.GetComponent<JournalEntryParent>().journalEntriesPanel.SetActive(true);
                        journalEntryParent.GetComponent<JournalEntryParent>().AddJournalEntry(journalEntry);
                        // Only while the journal is on screen and the group is open; the delayed
                        // expand recomputes the height to include the new entry.
                        if (isJournalPanelOn && journalEntryParent.GetComponent<JournalEntryParent>().isListExpanded)
                        {
                            StartCoroutine(WaitAndExpandJournalEntryParent(
                                journalEntryParent.GetComponent<JournalEntryParent>()));
                        }

                        // Pulses at most once per entry, because the flag is saved with the rest
                        // of the entries.
                        if (!journalEntry.isUserNotified)
                        {
                            ShowNotificationPulse();
                            journalEntry.isUserNotified = true;
                        }
                    }
            }
        }
        catch (Exception e)
        {
            Log.Error($"Parameter: {journalEntry.journalEntryDescription}");
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Called when the journal tab is pressed, so groups left open resize to their current
    /// contents.
    /// </summary>
    public void ExpandAlreadyExpandedJournalEntryParents()
    {
        foreach (var journalEntryParent in journalEntryParents)
        {
            if (journalEntryParent.GetComponent<JournalEntryParent>().isListExpanded)
            {
                StartCoroutine(WaitAndExpandJournalEntryParent(
                    journalEntryParent.GetComponent<JournalEntryParent>()));
            }
        }
    }

    /// <summary>
    /// Waits half a second, then recomputes jep's total height, stamps startTime with the current
    /// time, sets expand and clears minimize.
    /// </summary>
    IEnumerator WaitAndExpandJournalEntryParent(JournalEntryParent jep)
    {
        yield return new WaitForSeconds(0.5f);
        jep.CalculateTotalHeight();
        jep.startTime = Time.time;
        jep.expand = true;
        jep.minimize = false;
    }

    public void ShowNotificationPulse()
    {
        try
        {
            // The pulse only starts while the journal is closed.
            if (!isJournalPanelOn)
            {
                journalPanelNotificationPulse.SetActive(true);
                journalPanelNotificationPulse.GetComponent<Animator>().SetTrigger("Pulsate");
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Maps turn numbers 1 to 11 to zero-padded labels; for example 7 gives "Turn07" and 11 gives
    /// "Turn11". Any other number gives an empty string, which matches no named group.
    /// </summary>
    string ConvertJournalEntryTurnNoToDate(int turnNo)
    {
        switch (turnNo)
        {
            case 1:
                return "Turn01";
            case 2:
                return "Turn02";
            case 3:
                return "Turn03";
            case 4:
                return "Turn04";
            case 5:
                return "Turn05";
            case 6:
                return "Turn06";
            case 7:
                return "Turn07";
            case 8:
                return "Turn08";
            case 9:
                return "Turn09";
            case 10:
                return "Turn10";
            case 11:
                return "Turn11";
            default:
                return string.Empty;
        }
    }
}
