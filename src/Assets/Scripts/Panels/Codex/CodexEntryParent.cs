using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms.Impl;

/// <summary>
/// One codex topic: its button list, the list's expand and collapse animation, and the notification
/// icons tied to its entries.
/// </summary>
public class CodexEntryParent : MonoBehaviour
{
    /// <summary>
    /// Reference to the CodexMain script.
    /// </summary>
    public CodexMain codexMain;

    /// <summary>
    /// Reference to the Codex Entry game object to use as a foundation for Codex Entry buttons.
    /// </summary>
    public GameObject templateCodexEntry;

    /// <summary>
    /// Reference to the Codex Entries panel game object.
    /// </summary>
    public GameObject codexEntriesPanel;

    /// <summary>
    /// Reference to the Instantiated Codex Entry game object.
    /// </summary>
    private GameObject instantiatedCodexEntry;

    /// <summary>
    /// Indicates whether the list of Codex Entries is expanded or not.
    /// </summary>
    public bool isListExpanded = false;

    /// <summary>
    /// The expanding speed of the Codex Entries panel.
    /// </summary>
    public float codexEntriesExpandSpeed = 10f;

    /// <summary>
    /// List of all Codex Entries that belong to this particular topic.
    /// </summary>
    public List<CodexEntry> topicCodexEntries = new List<CodexEntry>();

    /// <summary>
    /// List of all instantiated Codex Entry game Objects.
    /// </summary>
    public List<GameObject> instantiatedCodexEntries = new List<GameObject>();

    /// <summary>
    /// The duration of the expansion effect in seconds.
    /// </summary>
    public float expansionDuration = 1f;

    /// <summary>
    /// The total height of all instantiated Codex Entry game objects.
    /// </summary>
    private float totalHeight;

    /// <summary>
    /// Indicates whether the Codex Entry panel is expanding or not.
    /// </summary>
    public bool expand = false;

    /// <summary>
    /// Indicates whether the Codex Entry panel is minimizing or not.
    /// </summary>
    public bool minimize = false;

    /// <summary>
    /// The start time of the expansion and minimalization effect.
    /// </summary>
    private float startTime;

    /// <summary>
    /// Reference to the Notification Icon game object of the Codex Topic this script is attached to.
    /// </summary>
    public GameObject codexTopicNotificationIcon;

    /// <summary>
    /// Reference to the RectTransform component of the Codex Entries panel.
    /// </summary>
    private RectTransform codexEntriesPanelRectTransform;


    private void Start()
    {
        try
        {
            // The icon is looked up by child name, which overrides any value assigned in the
            // inspector.
            codexTopicNotificationIcon = transform.Find("NotificationIcon").gameObject;
            codexEntriesPanelRectTransform = codexEntriesPanel.GetComponent<RectTransform>();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function instantiates a codex entry button for each discovered codex entry in the current category.
    /// </summary>
    public void InstantiateCodexEntries(List<CodexEntry> topicCodexEntries)
    {
        // Buttons are created before the list is replaced. Titles that already have a button are
        // skipped, so a repeat call adds only new entries.
        foreach (var codexEntry in topicCodexEntries)
        {
            InstantiateCodexEntryButton(codexEntry);
        }

        this.topicCodexEntries = topicCodexEntries;
    }

    /// <summary>
    /// This function is called once per frame. It expands and minimizes the Codex Entry panel.
    /// </summary>
    private void Update()
    {
        // Gives 0 at the toggle and 1 after expansionDuration. Mathf.SmoothStep clamps the value
        // to [0, 1].
        float time = (Time.time - startTime) / expansionDuration;

        // SmoothStep eases from the current height rather than the starting one. With a 1 s
        // duration, a height of 100 and a target of 300, t = 0.5 gives 200. The exact == test
        // succeeds once t reaches 1, where SmoothStep returns totalHeight exactly.
        if (expand && codexEntriesPanelRectTransform.sizeDelta.y <= totalHeight)
        {
            // set height of the parent panel
            codexEntriesPanelRectTransform.sizeDelta = new Vector2(codexEntriesPanelRectTransform.sizeDelta.x, Mathf.SmoothStep(codexEntriesPanelRectTransform.sizeDelta.y, totalHeight, time));

            if (codexEntriesPanelRectTransform.sizeDelta.y == totalHeight)
            {
                expand = false;
            }
        }

        // Same easing toward 0. At t ≥ 1 the height becomes exactly 0, which ends the collapse.
        if (minimize && codexEntriesPanelRectTransform.sizeDelta.y >= 0)
        {
            // set height of the parent panel
            codexEntriesPanelRectTransform.sizeDelta = new Vector2(codexEntriesPanelRectTransform.sizeDelta.x, Mathf.SmoothStep(codexEntriesPanelRectTransform.sizeDelta.y, 0, time));

            if (codexEntriesPanelRectTransform.sizeDelta.y == 0)
            {
                minimize = false;
            }
        }
    }

    /// <summary>
    /// This function expands and minimalizes the list of codex entries that falls under this topic.
    /// </summary>
    public void ToggleExpand()
    {
        try
        {
            // Recomputed here so buttons added since the last toggle are included in the target
            // height.
            CalculateTotalHeight();
            // Resetting the start time lets a toggle in the middle of an animation ease from the
            // current height toward the new target.
            startTime = Time.time;

            if (!isListExpanded)
            {
                expand = true;
                // Clearing the opposite flag stops Update from driving both animations in the same
                // frame.
                minimize = false;
            }
            else
            {
                minimize = true;
                expand = false;
            }

            isListExpanded = !isListExpanded;

            // Opening or closing the topic clears its topic icon, whether or not its entries are
            // read.
            DisableCodexTopicNotificationIcon();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function shows a notification icon on a specific codex entry that the user has not read yet.
    /// </summary>
    public void ShowCodexEntryNotificationIcon(CodexEntry codexEntry)
    {
        try
        {
            foreach (var instantiatedCodexEntry in instantiatedCodexEntries)
            {
                // Buttons are keyed by GameObject name, which InstantiateCodexEntryButton sets to
                // the entry title.
                if (instantiatedCodexEntry.name == codexEntry.title)
                {
                    GameObject theNotificationIcon = instantiatedCodexEntry.transform.Find("NotificationIcon").gameObject;

                    if (!theNotificationIcon.activeSelf)
                    {
                        theNotificationIcon.SetActive(true);
                        break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function disables the Codex Topic Notification Icon.
    /// </summary>
    public void DisableCodexTopicNotificationIcon()
    {
        try
        {
            if (codexTopicNotificationIcon.activeSelf)
            {
                codexTopicNotificationIcon.SetActive(false);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function disables the Codex Category Tab Button notification icon.
    /// </summary>
    public void DisableCodexCategoryNotificationIcon(GameObject codexEntry)
    {
        try
        {
            // If the title is not in this topic, Find returns null and the next line throws. That
            // is only logged, and the category pulse stays on.
            CodexEntry topicCodexEntry = topicCodexEntries.Find(tce => tce.title == codexEntry.name);
            GameObject theCodexCategoryTabButton = codexMain.codexPanel.codexCategoryTabButtons.Find(cctb => cctb.name == topicCodexEntry.categoryName);
            GameObject theCodexButtonNotificationPulse = theCodexCategoryTabButton.transform.Find("NotificationPulse").gameObject;

            if (theCodexButtonNotificationPulse.activeSelf)
            {
                theCodexButtonNotificationPulse.SetActive(false);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function disables the right panel Codex Button notification icon.
    /// </summary>
    public void DisableRightPanelCodexButtonNotificationIcon()
    {
        try
        {
            GameObject theRightPanelCodexButtonNotificationPulse = codexMain.codexPanel.rightPanel.codexButton.transform.Find("NotificationPulse").gameObject;

            if (theRightPanelCodexButtonNotificationPulse.activeSelf)
            {
                theRightPanelCodexButtonNotificationPulse.SetActive(false);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function disables a specific codex entry notification icon.
    /// </summary>
    public void DisableCodexEntryNotificationIcon(GameObject codexEntry)
    {
        try
        {
            if (codexEntry != null)
            {
                Transform theNotificationIcon = codexEntry.transform.Find("NotificationIcon");

                if (theNotificationIcon != null)
                {
                    if (theNotificationIcon.gameObject.activeSelf)
                    {
                        theNotificationIcon.gameObject.SetActive(false);
                    }
                }

                DisableCodexTopicNotificationIcon();
                // Opening one entry turns off the topic icon, the category pulse and the
                // right-panel pulse, even if other entries are still unread.
                DisableCodexCategoryNotificationIcon(codexEntry);
                DisableRightPanelCodexButtonNotificationIcon();
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function instantiates a single Codex Entry button.
    /// </summary>
    public void InstantiateCodexEntryButton(CodexEntry codexEntry)
    {
        try
        {
            // Titles must be unique within a topic; a second entry with the same title gets no
            // button.
            if (instantiatedCodexEntries.Find(ice => ice.name == codexEntry.title) == null)
            {
                instantiatedCodexEntry = Instantiate(templateCodexEntry);
                // Placing the button under the template's parent puts it in the same layout as the
                // template.
                instantiatedCodexEntry.transform.SetParent(templateCodexEntry.transform.parent);
                // SetParent keeps the world transform by default, which can change the local
                // scale, so it is reset to 1.
                instantiatedCodexEntry.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                instantiatedCodexEntry.SetActive(true);
                instantiatedCodexEntry.name = codexEntry.title;
                instantiatedCodexEntry.GetComponentInChildren<TextMeshProUGUI>(true).text = codexEntry.title;
                instantiatedCodexEntries.Add(instantiatedCodexEntry);
                CalculateTotalHeight();
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void CalculateTotalHeight()
    {
        // With no buttons the previous totalHeight is kept, which is 0 before any button exists.
        if (instantiatedCodexEntries.Count > 0)
        {
            // This assumes every button is as tall as the template. For example, 5 buttons at 40
            // units gives 200.
            totalHeight = instantiatedCodexEntries.Count * templateCodexEntry.GetComponent<RectTransform>().sizeDelta.y;
        }
    }
}
