using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using System.Text.RegularExpressions;
using TMPro;

/// <summary>
/// Shows one codex entry and turns keywords of enabled entries in its description into clickable
/// Dialogue System links.
/// </summary>
public class CodexEntryPanel : MonoBehaviour
{
    /// <summary>
    /// Reference to the CodexEntry scriptable object of the current Codex Entry.
    /// </summary>
    public CodexEntry currentCodexEntry;

    /// <summary>
    /// Reference to the CodexPanel script.
    /// </summary>
    public CodexPanel codexPanel;

    /// <summary>
    /// Reference to the vertical ScrollRect component of the CodexEntryPanel.
    /// </summary>
    public ScrollRect scrollRect;

    /// <summary>
    /// Reference to the Conversation Log UI game object. Used for fetching the link colors.
    /// </summary>
    public GameObject conversationLogUI;

    /// <summary>
    /// Reference to the mapping of Codex Entry titles to images.
    /// </summary>
    public CodexEntryImages codexEntryImages;

    /// <summary>
    /// Reference to the VariableManager script.
    /// </summary>
    public VariableManager variableManager;

    /// <summary>
    /// The Title text UI of the Codex Entry.
    /// </summary>
    public GameObject title;

    /// <summary>
    /// The Image UI of the Codex Entry.
    /// </summary>
    public GameObject image;

    /// <summary>
    /// The Description text UI of the Codex Entry.
    /// </summary>
    public GameObject description;

    /// <summary>
    /// The Go To Location Button UI of the Codex Entry.
    /// </summary>
    public GameObject goToLocationButton;

    /// <summary>
    /// Reference to the InputManager script.
    /// </summary>
    public InputManager inputManager;

    
    /// <summary>
    /// This function is called when the user clicks on a Codex Entry button from the list.
    /// </summary>
    public void LoadCodexEntry(CodexEntry codexEntry)
    {
        try
        {
            if (codexEntry != null)
            {
                currentCodexEntry = codexEntry;

                // load text into title and description, overwriting any previous text
                title.GetComponent<TextMeshProUGUI>().text = codexEntry.title;
                description.GetComponent<TextMeshProUGUI>().text = codexEntry.description;

                // highlight all keywords
                foreach (CodexEntry entry in variableManager.allCodexEntriesSortedByKeyword)
                {
                    if (entry.isEnabled)
                    {
                        // Longest keywords go first so that a phrase wins over a shorter keyword
                        // inside it. Once a phrase is wrapped, (?<!>) and (?!<) block the shorter
                        // word at the tag edges. For example, "Sordland" right after ">" is no
                        // longer matched.
                        var sortedKeywords = entry.keywords.OrderByDescending(k => k.Length).ToList();

                        // Empty keywords are never wrapped, even though an escaped empty pattern
                        // can still match. (?!:) skips a keyword that is followed by a colon.
                        foreach (string keyword in sortedKeywords)
                        {
                            // \\b(?<!>)(keyword I want to capture)(?!:)(?!<)\\b
                            // Use a regex to match the exact word and surround it with <link></link>, which is a Dialogue System tag.
                            // The advantage of using the <link> tags is they allow me to detect user clicks on the link so I can
                            // make stuff happen when the links are clicked.
                            if (Regex.IsMatch(description.GetComponent<TextMeshProUGUI>().text,
                                $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b")
                                && !string.IsNullOrEmpty(keyword))
                            {
                                // Entries the user has already been notified about use the read
                                // link color; others use the normal link color.
                                if (entry.isUserNotified)
                                {
                                    description.GetComponent<TextMeshProUGUI>().text = Regex.Replace(
                                            description.GetComponent<TextMeshProUGUI>().text,
                                            $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                                            $"<link><color=#{ColorUtility.ToHtmlStringRGB(conversationLogUI.GetComponent<ConversationLogUI>().linkReadColor)}>{keyword}</color></link>");
                                }
                                else
                                {
                                    description.GetComponent<TextMeshProUGUI>().text = Regex.Replace(
                                            description.GetComponent<TextMeshProUGUI>().text,
                                            $@"\b(?<!>){Regex.Escape(keyword)}(?!:)(?!<)\b",
                                            $"<link><color=#{ColorUtility.ToHtmlStringRGB(conversationLogUI.GetComponent<ConversationLogUI>().linkNormalColor)}>{keyword}</color></link>");
                                }

                                // Only the first matching keyword of each entry is linked, but
                                // Regex.Replace wraps every occurrence of that keyword in the
                                // text.
                                break;
                            }
                        }
                    }
                }

                // load image if there is one mapped to the codex entry - hide the image if there is none
                if (codexEntryImages.mapping.Find(i => i.title == codexEntry.title) != null)
                {
                    image.SetActive(true);
                    image.GetComponent<UnityEngine.UI.Image>().sprite = codexEntryImages.mapping.Find(i => i.title == codexEntry.title).image;
                }
                else
                {
                    image.SetActive(false);
                }

                // The location button is offered only for map topics, minus two excluded titles.
                // GoToLocation looks the scene object up by the entry title, so the two must
                // match.
                if ((currentCodexEntry.topicName == "Cities" || currentCodexEntry.topicName == "Countries" || currentCodexEntry.topicName == "Regions")
                    && currentCodexEntry.title != "United Contana" && currentCodexEntry.title != "Arcasia")
                {
                    goToLocationButton.SetActive(true);
                }
                else
                {
                    goToLocationButton.SetActive(false);
                }
            }

            // This runs even when codexEntry is null, so the list always opens scrolled to the
            // top.
            scrollRect.verticalNormalizedPosition = 1;
        }
        catch (Exception e)
        {
            Log.Error("Parameter: " + codexEntry.title);
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// This function is called when the 'Go to Location' button is clicked.
    /// </summary>
    public void GoToLocation()
    {
        // GameObject.Find matches only an active object whose name equals the title, and returns
        // null otherwise.
        inputManager.cameraController.LockCamera(GameObject.Find(currentCodexEntry.title));
        inputManager.cameraController.ZoomOut();
        inputManager.CloseAllCityPanels();
        inputManager.CloseAllCountryPanels();
    }
}
