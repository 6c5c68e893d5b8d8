/*
 * Keeps the vertical stack of conversant portraits for a dialogue. AddConversant copies the
 * template for each named conversant, fills in its sprite, name colour and title, and records it
 * in conversantGameObjects. ActivateConversant marks one speaker and moves it to the top of the
 * stack with a hide/show animation. Removal plays a hide animation and destroys the object after a
 * delay. Each conversant object is named after its conversant, and that name is how every method
 * finds it; currentSpeaker holds the active one. After each change, SetStackSortingOrder and
 * SetConversantsSpacing re-layer the portraits in sibling order and tighten the layout once the
 * count passes a threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;

public class ConversantsPanel : MonoBehaviour
{
    public GameObject dialoguePanel;
    public GameObject templateConversant;
    public ConversantsManager conversantsManager;
    public CodexPanel codexPanel;
    public GameObject activeConversantSpacing;
    /// <summary>
    /// Name of the active conversant, or empty when there is none. SetConversantsSpacing shows the
    /// active spacer only while it is non-empty.
    /// </summary>
    public string currentSpeaker;
    /// <summary>
    /// Live conversant instances in the order they were added. Names are unique because
    /// AddConversant skips a name that is already present.
    /// </summary>
    public List<GameObject> conversantGameObjects;
    /// <summary>
    /// Extra spacer height for each conversant over the threshold. With the defaults and 7
    /// conversants the spacer grows by (7 - 5) * 8 = 16.
    /// </summary>
    public float activeConversantSpacingChange = 8.0f;
    /// <summary>
    /// Number of conversants the stack holds at normal spacing. Above it, the layout spacing turns
    /// negative so the portraits overlap.
    /// </summary>
    public int portraitCountThresholdForSpacing = 5;
    /// <summary>
    /// Delay before a removed conversant is destroyed, which lets its Hide animation play first.
    /// </summary>
    public float conversantAnimationTime = 0.1f;
    /// <summary>
    /// Pause between the Hide and Show triggers when a conversant is moved to the top.
    /// </summary>
    public float conversantHideAndShowDelay = 0.1f;
    /// <summary>
    /// Amount the layout spacing shrinks for each conversant over the threshold.
    /// </summary>
    public float newConversantSpacingChange = 8.0f;

    public void AddConversant(string conversantName)
    {
        try
        {
            Log.Info("AddConversant() - Adding conversant: " + conversantName);

            // A conversant is added only if ConversantsManager knows the name and no object with
            // that name is already on screen; otherwise the call does nothing.
            ConversantWithSprite conversant = conversantsManager.conversantsWithSpriteList.Find(cws => cws.conversant.conversantName == conversantName);

            if (conversant != null &&
                conversantGameObjects.Find(c => c.name == conversantName) == null)
            {
                GameObject newConversant = Instantiate(templateConversant);
                newConversant.SetActive(true);
                newConversant.GetComponent<Animator>().SetTrigger("Show");
                newConversant.transform.SetParent(transform);
                // This name is the key used by RemoveConversant, ActivateConversant,
                // UpdateCharacterTitle and the info panel's codex lookup.
                newConversant.name = conversantName;
                newConversant.transform.Find("Portrait").GetComponent<Image>().sprite = conversant.conversantSprite;

                Color color;
                // The name colour comes from the actor's ColourHexCode field in the Dialogue
                // System's Lua data.
                ColorUtility.TryParseHtmlString(DialogueLua.GetActorField(conversantName, "ColourHexCode").AsString, out color);
                newConversant.transform.Find("ConversantInformationPanel").GetComponent<Canvas>().sortingOrder = 5;
                newConversant.transform.Find("ConversantInformationPanel").Find("ConversantName").GetComponent<TextMeshProUGUI>().color = color;
                newConversant.transform.Find("ConversantInformationPanel").Find("ConversantName").GetComponent<TextMeshProUGUI>().text = conversant.conversant.conversantName.ToUpper();
                newConversant.transform.Find("ConversantInformationPanel").Find("ConversantTitle").GetComponent<TextMeshProUGUI>().text = conversant.conversant.conversantTitle;
                // Scale is reset on the instance and its direct children, because
                // SetParent(transform) keeps the world transform, which can change the local scale
                // under this panel.
                newConversant.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                foreach (Transform child in newConversant.transform)
                {
                    child.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                }

                conversantGameObjects.Add(newConversant);

                // Codex entries whose title matches the conversant name.
                IEnumerable<CodexEntry> currentCodexEntries = codexPanel.allCodexEntries.Where(ace => ace.title == conversantName);

                // Both no matching entry and matching entries that are all disabled count as
                // having no usable codex entry.
                if (currentCodexEntries.Count() == 0 || (currentCodexEntries.Count() > 0 && !currentCodexEntries.Any(cce => cce.isEnabled == true)))
                {
                    newConversant.transform.Find("ConversantInformationPanel").GetComponent<ConversantInfoPanel>().hasCodexEntry = false;
                }

                // Re-layer and re-space now that the stack has one more member.
                SetStackSortingOrder();
                SetConversantsSpacing();
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void RemoveConversant(string conversantName)
    {
        try
        {
            Log.Info("RemoveConversant() - Removing conversant: " + conversantName);

            GameObject conversant = conversantGameObjects.Find(c => c.name == conversantName);

            if (conversant == null)
            {
                return;
            }

            // The object stays a child of this panel until the coroutine destroys it after
            // conversantAnimationTime, so the hide animation can play. It is dropped from the list
            // at once, so lookups no longer find it.
            conversant.GetComponent<Animator>().SetTrigger("Hide");

            StartCoroutine(WaitForConversantHideAnimation(conversant));

            conversantGameObjects.Remove(conversant);
            // Clearing the speaker makes SetConversantsSpacing hide the active spacer.
            if (currentSpeaker == conversantName) currentSpeaker = "";

            SetStackSortingOrder();
            SetConversantsSpacing();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ActivateConversant(string conversantName)
    {
        try
        {
            // Activating the current speaker again does nothing, so repeated lines from the same
            // speaker don't replay the move animation.
            if (currentSpeaker == conversantName)
            {
                return;
            }

            // Names unknown to ConversantsManager are ignored before any state changes.
            ConversantWithSprite foundConversant = conversantsManager.conversantsWithSpriteList.Find(cws => cws.conversant.conversantName == conversantName);

            if (foundConversant == null)
            {
                return;
            }

            Log.Info("ActivateConversant() - Activating conversant: " + conversantName);

            // Clearing isActive on every conversant leaves at most one marked active once the
            // target is set below.
            foreach (GameObject conversantGameObject in conversantGameObjects)
            {
                if (conversantGameObject.GetComponent<Animator>().GetBool("isActive"))
                {
                    conversantGameObject.GetComponent<Animator>().SetBool("isActive", false);
                }
            }

            GameObject conversant = conversantGameObjects.Find(c => c.name == conversantName);

            if (conversant != null)
            {
                currentSpeaker = conversantName;

                if (conversant.GetComponent<Canvas>() != null)
                {
                    // This only applies when the conversant root has its own Canvas;
                    // SetStackSortingOrder sets the Portrait canvases, not this one.
                    conversant.GetComponent<Canvas>().sortingOrder = 150;
                }

                Color color;
                ColorUtility.TryParseHtmlString(DialogueLua.GetActorField(conversantName, "ColourHexCode").AsString, out color);

                // The template is moved to the end so it never sits at index 0, which the check
                // below treats as the top slot.
                templateConversant.transform.SetAsLastSibling();

                // non-animated handling
                if (conversant.transform.GetSiblingIndex() == 0)
                {
                    // The conversant is already at the top, so only its isActive flag changes,
                    // with no move animation.
                    conversant.GetComponent<Animator>().SetBool("isActive", true);
                }
                else
                {
                    // The conversant is lower in the stack, so it animates out, moves to index 0
                    // and animates back in.
                    StartCoroutine(HideShowActivateConversant(conversant));
                }
            }
            else
            {
                // The conversant is known but not yet on screen, so it is added first. The repeat
                // call then finds it in conversantGameObjects and takes the branch above, so the
                // recursion goes only one level deep.
                AddConversant(conversantName);
                ActivateConversant(conversantName);
            }

            // Layout runs now; in the animated path HideShowActivateConversant runs it again after
            // the move.
            SetStackSortingOrder();
            SetConversantsSpacing();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ResetConversants()
    {
        try
        {
            // Every conversant stays on screen but none is active. The speaker is cleared so the
            // active spacer is hidden.
            foreach (GameObject conversant in conversantGameObjects)
            {
                if (conversant.GetComponent<Animator>().GetBool("isActive"))
                {
                    conversant.GetComponent<Animator>().SetBool("isActive", false);
                }
            }

            if (!string.IsNullOrEmpty(currentSpeaker))
            {
                currentSpeaker = "";
            }

            SetStackSortingOrder();
            SetConversantsSpacing();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void RemoveAllConversants()
    {
        try
        {
            // Each object is hidden and queued for destruction, and the list is cleared straight
            // away. Layout is then recomputed for zero conversants while the hiding objects are
            // still children.
            foreach (GameObject conversant in conversantGameObjects)
            {
                conversant.GetComponent<Animator>().SetTrigger("Hide");
                StartCoroutine(WaitForConversantHideAnimation(conversant));
            }

            conversantGameObjects.Clear();
            currentSpeaker = "";

            SetStackSortingOrder();
            SetConversantsSpacing();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void UpdateCharacterTitle(string characterName, string updatedTitle)
    {
        // Only a conversant that is on screen is updated; the conversantTitle stored in
        // ConversantsManager is not changed.
        GameObject conversant = conversantGameObjects.FirstOrDefault(cgo => cgo.name == characterName);

        if (conversant != null)
        {
            conversant.transform.Find("ConversantInformationPanel").Find("ConversantTitle").GetComponent<TextMeshProUGUI>().text = updatedTitle;
        }
    }

    private IEnumerator WaitForConversantHideAnimation(GameObject conversant)
    {
        // Destruction waits for the hide animation to finish playing.
        yield return new WaitForSeconds(conversantAnimationTime);

        DestroyImmediate(conversant);
    }

    private IEnumerator HideShowActivateConversant(GameObject conversant)
    {
        // Each half has its own try/catch because C# does not allow yield return inside a try
        // block that has a catch clause.
        try
        {
            conversant.GetComponent<Animator>().SetTrigger("Hide");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }

        yield return new WaitForSeconds(conversantHideAndShowDelay);

        try
        {
            // Index 0 is the top of the VerticalLayoutGroup, and the spacer then sits at index 1
            // between the speaker and the rest.
            conversant.transform.SetAsFirstSibling();
            conversant.GetComponent<Animator>().SetTrigger("Show");
            conversant.GetComponent<Animator>().SetBool("isActive", true);
            // This runs again after the reorder so sorting order follows the new sibling order.
            SetStackSortingOrder();
            SetConversantsSpacing();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    private void SetConversantsSpacing()
    {
        try
        {
            // With the defaults and 8 conversants, spacing is (8 - 5) * 8 * -1 = -24, so each gap
            // shrinks by 24 units. At 5 or fewer conversants, spacing is 0.
            if (conversantGameObjects.Count > portraitCountThresholdForSpacing)
            {
                gameObject.GetComponent<VerticalLayoutGroup>().spacing = (conversantGameObjects.Count - portraitCountThresholdForSpacing) * newConversantSpacingChange * -1;
            }
            else
            {
                gameObject.GetComponent<VerticalLayoutGroup>().spacing = 0;
            }

            // The spacer is kept at sibling index 1, directly after the top child where the active
            // conversant is placed.
            if (activeConversantSpacing.transform.GetSiblingIndex() != 1)
            {
                activeConversantSpacing.transform.SetSiblingIndex(1);
            }

            if (!string.IsNullOrEmpty(currentSpeaker))
            {
                activeConversantSpacing.SetActive(true);
                // Height is reset to 5 on every call before the growth is added, so growth does
                // not pile up across calls. With 7 conversants and the defaults it ends at 5 + 16
                // = 21.
                activeConversantSpacing.GetComponent<RectTransform>().sizeDelta = new Vector2(activeConversantSpacing.GetComponent<RectTransform>().sizeDelta.x, 5);
                
                if (conversantGameObjects.Count > portraitCountThresholdForSpacing)
                {
                    float difference = (conversantGameObjects.Count - portraitCountThresholdForSpacing) * activeConversantSpacingChange;
                    activeConversantSpacing.GetComponent<RectTransform>().sizeDelta = new Vector2(activeConversantSpacing.GetComponent<RectTransform>().sizeDelta.x, activeConversantSpacing.GetComponent<RectTransform>().sizeDelta.y + difference);
                }
            }
            else
            {
                activeConversantSpacing.SetActive(false);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    private void SetStackSortingOrder()
    {
        try
        {
            // Children are walked in sibling order, and each one with a Portrait child gets 100,
            // 105, 110 and so on, so lower entries draw over higher ones. Children still waiting
            // to be destroyed are counted too.
            int sortingOrder = 100;

            foreach (Transform conversant in transform)
            {
                if (conversant.Find("Portrait") != null)
                {
                    conversant.Find("Portrait").GetComponent<Canvas>().sortingOrder = sortingOrder;
                    sortingOrder += 5;
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
