/*
 * Switches a side panel between a journal tab and a codex tab, or hides it. Pressing the tab that
 * is already shown hides the panel. Pressing the other tab triggers a fade and waits
 * fadeAnimationTime. It then swaps which container is active, updates button and icon sprites, and
 * slides the panel in through the animator's isHidden flag. isJournalPanelActive and
 * isCodexPanelActive record which tab is showing. Each press also sets the on-flags of the
 * JournalPanel and CodexPanel components.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RightPanel : MonoBehaviour
{
    public GameObject journalPanel;
    public GameObject codexPanel;
    public GameObject journalPanelContainer;
    public GameObject codexPanelContainer;
    public GameObject rightPanelFade;
    public bool isJournalPanelActive;
    public bool isCodexPanelActive;
    /// <summary>
    /// While true, tab presses start neither a fade nor a hide.
    /// </summary>
    public bool isAnimationInTransition;
    public GameObject codexButton;
    public GameObject journalButton;
    public Image codexIcon;
    public Image journalIcon;
    public Sprite normalButton;
    public Sprite activeButton;
    public Sprite codexIconNormalSprite;
    public Sprite journalIconNormalSprite;
    public Sprite codexIconActiveSprite;
    public Sprite journalIconActiveSprite;
    /// <summary>
    /// Seconds; WaitAndDisableContainers waits this long before deactivating the containers.
    /// </summary>
    public float showHideAnimationTime = 1.0f;
    /// <summary>
    /// Seconds to wait after the fade trigger before the containers are swapped.
    /// </summary>
    public float fadeAnimationTime = 0.1f;
    private Animator animator;

    void Start()
    {
        try
        {
            // Cached for the isHidden flag that HideRightPanel and ShowRightPanel set.
            animator = GetComponent<Animator>();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Slides the panel out and resets both tabs to their normal look; the containers themselves
    /// stay active.
    /// </summary>
    public void HideRightPanel()
    {
        try
        {
            animator.SetBool("isHidden", true);
            isJournalPanelActive = false;
            isCodexPanelActive = false;
            codexButton.GetComponent<Image>().sprite = normalButton;
            journalButton.GetComponent<Image>().sprite = normalButton;
            codexIcon.sprite = codexIconNormalSprite;
            journalIcon.sprite = journalIconNormalSprite;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ShowRightPanel()
    {
        try
        {
            animator.SetBool("isHidden", false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OpenJournalPanel()
    {
        try
        {
            // The choice between hide and fade uses isJournalPanelActive, which only changes when
            // the fade coroutine resumes. The state seen here is therefore the one before this
            // press.
            if (!isAnimationInTransition)
            {
                if (isJournalPanelActive)
                    HideRightPanel();
                else
                {
                    StartCoroutine(FadeAndOpenJournalPanel());
                }
            }

            // Flips the journal's on-flag rather than setting it, so it follows each press of this
            // button; the codex flag is cleared so only one tab counts as on.
            journalPanel.GetComponent<JournalPanel>().isJournalPanelOn =
                !journalPanel.GetComponent<JournalPanel>().isJournalPanelOn;
            // Lets journal groups that were left open resize now that visibility has changed.
            journalPanel.GetComponent<JournalPanel>().ExpandAlreadyExpandedJournalEntryParents();
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = false;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OpenCodexPanel()
    {
        try
        {
            if (!isAnimationInTransition)
            {
                if (isCodexPanelActive)
                    HideRightPanel();
                else
                {
                    StartCoroutine(FadeAndOpenCodexPanel());
                }
            }

            // Mirror of OpenJournalPanel with the two tabs' roles swapped.
            journalPanel.GetComponent<JournalPanel>().isJournalPanelOn = false;
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn =
                !codexPanel.GetComponent<CodexPanel>().isCodexPanelOn;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// After the slide time, deactivates both containers.
    /// </summary>
    IEnumerator WaitAndDisableContainers()
    {
        yield return new WaitForSeconds(showHideAnimationTime);
        try
        {
            journalPanelContainer.SetActive(false);
            codexPanelContainer.SetActive(false);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Fades, then shows the panel with neither tab selected and both containers deactivated.
    /// </summary>
    IEnumerator FadeAndOpenNewsPanel()
    {
        try
        {
            // The trigger is guarded on its own, so a failure here still lets the swap below run
            // after the wait.
            rightPanelFade.GetComponent<Animator>().SetTrigger("Fade");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }

        yield return new WaitForSeconds(fadeAnimationTime);
        try
        {
            isJournalPanelActive = false;
            isCodexPanelActive = false;
            journalPanelContainer.SetActive(false);
            codexPanelContainer.SetActive(false);
            codexButton.GetComponent<Image>().sprite = normalButton;
            journalButton.GetComponent<Image>().sprite = normalButton;
            codexIcon.sprite = codexIconNormalSprite;
            journalIcon.sprite = journalIconNormalSprite;
            ShowRightPanel();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// The active flags and containers change only after the fade delay, fadeAnimationTime seconds
    /// after the fade starts.
    /// </summary>
    IEnumerator FadeAndOpenJournalPanel()
    {
        try
        {
            rightPanelFade.GetComponent<Animator>().SetTrigger("Fade");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }

        yield return new WaitForSeconds(fadeAnimationTime);
        try
        {
            isJournalPanelActive = true;
            isCodexPanelActive = false;
            journalPanelContainer.SetActive(true);
            codexPanelContainer.SetActive(false);
            codexButton.GetComponent<Image>().sprite = normalButton;
            journalButton.GetComponent<Image>().sprite = activeButton;
            codexIcon.sprite = codexIconNormalSprite;
            journalIcon.sprite = journalIconActiveSprite;
            ShowRightPanel();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Same sequence as FadeAndOpenJournalPanel, ending with the codex container active and the
    /// codex button and icon in their active sprites.
    /// </summary>
    IEnumerator FadeAndOpenCodexPanel()
    {
        try
        {
            rightPanelFade.GetComponent<Animator>().SetTrigger("Fade");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }

        yield return new WaitForSeconds(fadeAnimationTime);
        try
        {
            isCodexPanelActive = true;
            isJournalPanelActive = false;
            codexPanelContainer.SetActive(true);
            journalPanelContainer.SetActive(false);
            codexButton.GetComponent<Image>().sprite = activeButton;
            journalButton.GetComponent<Image>().sprite = normalButton;
            codexIcon.sprite = codexIconActiveSprite;
            journalIcon.sprite = journalIconNormalSprite;
            ShowRightPanel();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
