/*
 * Runs the pause menu. It shows the volume settings from VolumeManager and forwards changes back
 * to it. It opens and closes the menu through animator triggers, and shows a loading panel before
 * a checkpoint load or an exit to the main menu. Opening first closes whichever game panels are
 * assigned. isInGameMenuOn holds the open state, which other scripts such as EpilogueManager read
 * and toggle. The grain overlay object is switched on and off together with the menu.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IngameMenu : MonoBehaviour
{
    public bool isInGameMenuOn;
    /// <summary>
    /// Seconds the loading panel is shown before a checkpoint load or main-menu exit actually
    /// starts.
    /// </summary>
    public float mainMenuLoadingTime = 2f;
    public GameObject loadingPanel;
    public TextMeshProUGUI loadingText;
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider soundEffectsVolumeSlider;
    public GameObject grainEffect;
    private Animator animator;

    public DialoguePanel dialoguePanel;
    public NewsPanel newsPanel;
    public OverviewPanel overviewPanel;
    public PoliticalConnectionsPanel politicalConnectionsPanel;
    public ConstitutionalChangesPanel reformistConstitutionalChangesPanel;
    public ConstitutionalChangesPanel dictatorConstitutionalChangesPanel;
    public EmergencyActPanel emergencyActPanel;
    public PresidentialPowersPanel presidentialPowersPanel;
    public BudgetPanel budgetPanel;
    public BillPanel billPanel;
    public BottomLeftPanel bottomLeftPanel;
    public InputManager inputManager;

    void Start()
    {
        // The sliders start from the stored VolumeManager values, so the menu shows the current
        // settings.
        masterVolumeSlider.value = VolumeManager.instance.masterVolume;
        musicVolumeSlider.value = VolumeManager.instance.musicVolume;
        soundEffectsVolumeSlider.value = VolumeManager.instance.soundEffectsVolume;

        // Opening and closing rely on this; if called before Start has run, they reach the catch
        // block and only log.
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (loadingPanel.activeSelf)
        {
            // While the loading panel is visible, the alpha pulses from 0 to 1 and back, half a
            // second each way.
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time * 2, 1));
        }
    }

    /// <summary>
    /// Slider callbacks pass each value unchanged to VolumeManager, the same source the sliders are
    /// set from in Start.
    /// </summary>
    public void OnMasterVolumeChange(float masterVolume)
    {
        VolumeManager.instance.AdjustMasterVolume(masterVolume);
    }

    public void OnMusicVolumeChange(float musicVolume)
    {
        VolumeManager.instance.AdjustMusicVolume(musicVolume);
    }

    public void OnSoundEffectsVolumeChange(float soundEffectsVolume)
    {
        VolumeManager.instance.AdjustSoundEffectsVolume(soundEffectsVolume);
    }

    public void OpenInGameMenu()
    {
        try
        {
            // The flag makes repeat calls do nothing, so the show trigger fires once per opening.
            if (!isInGameMenuOn)
            {
                // Each panel reference is null-checked, so a scene can assign only the panels it
                // has; every assigned one is closed before the menu appears.
                if (dialoguePanel != null)
                {
                    dialoguePanel.ClosePanel();
                }

                if (newsPanel != null)
                {
                    newsPanel.CloseNewsPanel();
                }

                if (overviewPanel != null)
                {
                    overviewPanel.CloseOverviewPanel();
                }

                if (politicalConnectionsPanel != null)
                {
                    politicalConnectionsPanel.ClosePoliticalConnectionsPanel();
                }

                if (reformistConstitutionalChangesPanel != null)
                {
                    reformistConstitutionalChangesPanel.HideConstitutionalChangesPanel();
                }

                if (dictatorConstitutionalChangesPanel != null)
                {
                    dictatorConstitutionalChangesPanel.HideConstitutionalChangesPanel();
                }

                if (emergencyActPanel != null)
                {
                    emergencyActPanel.HideEmergencyActPanel();
                }

                if (budgetPanel != null)
                {
                    budgetPanel.HideBudgetPanel();
                }

                if (presidentialPowersPanel != null)
                {
                    presidentialPowersPanel.HidePresidentialPowersPanel();
                }

                if (inputManager != null)
                {
                    inputManager.CloseAllCityPanels();
                    inputManager.CloseAllCountryPanels();
                }

                if (billPanel != null)
                {
                    billPanel.HideBillPanel();
                }

                if (bottomLeftPanel != null)
                {
                    bottomLeftPanel.ResetAllButtonsToNormal();
                }

                animator.SetTrigger("ShowInGameMenu");
                isInGameMenuOn = true;

                if (grainEffect != null)
                {
                    grainEffect.SetActive(true);
                }
            }

        }
        catch (Exception e)
        {
            // Only the stack trace is logged; an exception thrown before the flag is set leaves
            // the menu marked closed.
            Log.Error(e.StackTrace);
        }

    }

    public void CloseInGameMenu()
    {
        try
        {
            // Same guard as OpenInGameMenu, so the hide trigger fires only while the menu is open.
            if (isInGameMenuOn)
            {
                animator.SetTrigger("HideInGameMenu");
                isInGameMenuOn = false;

                if (grainEffect != null)
                {
                    grainEffect.SetActive(false);
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    #region Load Last Checkpoint

    public void LoadLastCheckpoint()
    {
        StartCoroutine(LoadLastCheckpointAndReload());
    }

    private IEnumerator LoadLastCheckpointAndReload()
    {
        // The checkpoint load starts only after the loading panel has been shown for
        // mainMenuLoadingTime seconds (2 by default), with the cursor off.
        GameManager.instance.isCursorOn = false;

        loadingPanel.SetActive(true);
        loadingPanel.GetComponent<Animator>().SetTrigger("Show");
        yield return new WaitForSeconds(mainMenuLoadingTime);

        PersistenceManager.instance.LoadLastCheckpoint();
    }

    #endregion

    #region Exit To Main Menu

    public void ExitToMainMenu()
    {
        StartCoroutine(LoadAndExitToMainMenu());
    }

    private IEnumerator LoadAndExitToMainMenu()
    {
        // Same sequence as the checkpoint load, ending in GameManager's main-menu exit.
        GameManager.instance.isCursorOn = false;

        loadingPanel.SetActive(true);
        loadingPanel.GetComponent<Animator>().SetTrigger("Show");
        yield return new WaitForSeconds(mainMenuLoadingTime);

        GameManager.instance.ExitToMainMenu();
    }
    #endregion

    #region Exit To Desktop

    public void ExitToDesktop()
    {
        // Exits at once, with no loading panel or delay.
        GameManager.instance.ExitToDesktop();
    }
    #endregion
}
