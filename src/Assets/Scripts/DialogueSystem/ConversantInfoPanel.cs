/*
 * Drives the hover panel for one conversant portrait in the dialogue stack. Showing it lifts the
 * portrait's canvas to sorting order 200 and sets Animator bools on this panel and on the template
 * conversant; hiding restores the saved order and clears them. ShowCodexEntry opens the right-hand
 * codex at this conversant's entry. The isConversantInfoPanelShowing flag pairs each show with one
 * hide, so the original order is saved only once per show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConversantInfoPanel : MonoBehaviour
{
    public ConversantsManager conversantsManager;
    public TooltipManager tooltipManager;
    public VariableManager variableManager;
    public GameObject templateConversant;
    public RightPanel rightPanel;
    public CodexMain codexMain;
    public GameObject codexPanel;
    public GameObject portrait;
    /// <summary>
    /// Portrait sorting order saved by ShowConversantInfoPanel and written back by
    /// HideConversantInfoPanel.
    /// </summary>
    public int currentSortingOrder;
    public bool isConversantInfoPanelShowing = false;
    /// <summary>
    /// ConversantsPanel.AddConversant sets this to false when no enabled codex entry is titled with
    /// this conversant's name; hovering then shows a tooltip, and ShowCodexEntry returns at once.
    /// </summary>
    public bool hasCodexEntry = true;

    public void ShowConversantInfoPanel()
    {
        try
        {
            if (!isConversantInfoPanelShowing)
            {
                // The order is saved before it is overwritten, and the flag check above stops a
                // second show from saving 200 as the original.
                currentSortingOrder = portrait.GetComponent<Canvas>().sortingOrder;
                portrait.GetComponent<Canvas>().sortingOrder = 200;
                GetComponent<Animator>().SetBool("isShowing", true);
                templateConversant.GetComponent<Animator>().SetBool("isHovering", true);
                if (!hasCodexEntry)
                {
                    tooltipManager.ShowTooltipOnHover("No codex entry available.");
                }
                isConversantInfoPanelShowing = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void HideConversantInfoPanel()
    {
        try
        {
            if (isConversantInfoPanelShowing)
            {
                portrait.GetComponent<Canvas>().sortingOrder = currentSortingOrder;
                GetComponent<Animator>().SetBool("isShowing", false);
                templateConversant.GetComponent<Animator>().SetBool("isHovering", false);
                if (!hasCodexEntry)
                {
                    tooltipManager.HideTooltipOnExit();
                }
                isConversantInfoPanelShowing = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ShowCodexEntry()
    {
        try
        {
            if (!hasCodexEntry)
            {
                return;
            }

            // ConversantsPanel names each conversant object after the conversant, so the parent's
            // name is the lookup key.
            ConversantWithSprite conversant = conversantsManager.conversantsWithSpriteList.Find(cws => cws.conversant.conversantName == gameObject.transform.parent.name);

            if (conversant == null)
            {
                return;
            }

            if (!rightPanel.isCodexPanelActive)
            {
                rightPanel.OpenCodexPanel();
            }

            // The codex is located by the conversant's name, and the panel component's
            // isCodexPanelOn is set so it knows it is showing.
            codexMain.GoToCodexEntry(conversant.conversant.conversantName);
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = true;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
