/*
 * Runs the title menu. It shows Continue only when the stored turn number is not -1, and it
 * restores volume, fullscreen, resolution and graphics settings. It also switches between the
 * menu, options, credits and new-game confirmation panels. Fullscreen, resolution and graphics
 * choices go to PlayerPrefs as soon as they are set, including when Start applies the stored
 * values. Starting or continuing a game fires the fade, sets isMuted so Update lowers the music
 * each frame, and loads the target scene in the background while holding activation for fadeTime
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleScreenManager : MonoBehaviour
{
    public float fadeTime = 4f;
    /// <summary>
    /// Subtracted from the music volume once per frame while muted; at 0.005, a source at volume 1
    /// is silent after 200 frames.
    /// </summary>
    public float muteFadeOutValue = 0.005f;
    public Animator fade;
    public GameObject continueButton;
    public GameObject menuPanel;
    public GameObject optionsPanel;
    public GameObject creditsPanel;
    public GameObject newGameConfirmationPanel;
    public QualityManager qualityManager;
    public GameObject musicAudioSource;
    /// <summary>
    /// Set only by Mute and never cleared here, so the music keeps fading until the scene changes.
    /// </summary>
    private bool isMuted = false;
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider soundEffectsVolumeSlider;
    public Toggle fullscreenToggle;
    public TMP_Dropdown graphicsDropdown;
    public TMP_Dropdown resolutionDropdown;
    /// <summary>
    /// Deduplicated, reversed list built by InitializeResolution; SetResolution indexes it with the
    /// dropdown value, so the two must stay in the same order.
    /// </summary>
    private Resolution[] resolutions;
    public TextMeshProUGUI versionText;

    // Start is called before the first frame update
    void Start()
    {
        GameManager.instance.isCursorOn = true;

        // If user settings show that the user played the game before
        if (PersistenceManager.instance.suzerainUserSettings[0].turnNo != -1)
        {
            // NewGame reads this button's active state to decide whether to ask for confirmation,
            // so the button also serves as the record that a stored turn exists.
            continueButton.SetActive(true);
        }
        else
        {
            continueButton.SetActive(false);
        }
        masterVolumeSlider.value = VolumeManager.instance.masterVolume;
        musicVolumeSlider.value = VolumeManager.instance.musicVolume;
        soundEffectsVolumeSlider.value = VolumeManager.instance.soundEffectsVolume;
        InitializeFullScreen();
        InitializeResolution();
        versionText.text = "v" + PersistenceManager.instance.suzerainUserSettings[0].currentSuzerainVersion;
        InitializeGraphicsLevel();
    }

    private void InitializeFullScreen()
    {
        // Reads back the string written by SetFullscreen; bool.ToString gives "True" or "False",
        // which bool.Parse accepts regardless of case, and a missing key defaults to fullscreen.
        bool isFullscreen = bool.Parse(PlayerPrefs.GetString("IsFullscreen", "true"));
        PlayerPrefs.Save();
        fullscreenToggle.isOn = isFullscreen;
        SetFullscreen(isFullscreen);
    }

    private void InitializeResolution()
    {
        List<Resolution> filteredResolutions = new List<Resolution>();

        foreach (Resolution res in Screen.resolutions.ToList())
        {
            // Keeps only the first entry for each width and height pair, so modes that differ only
            // in refresh rate appear once.
            if (!filteredResolutions.Any(r => r.width == res.width && r.height == res.height))
            {
                filteredResolutions.Add(res);
            }
        }

        resolutions = filteredResolutions.ToArray();
        resolutionDropdown.ClearOptions();
        Array.Reverse(resolutions);

        List<string> options = new List<string>();
        int index = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);

            // A saved resolution takes priority; if one is saved but is not in the list, index
            // stays 0 and the current screen resolution is never tried.
            if (PlayerPrefs.HasKey("ResolutionWidth") && PlayerPrefs.HasKey("ResolutionHeight"))
            {
                if (resolutions[i].width == PlayerPrefs.GetInt("ResolutionWidth") && resolutions[i].height == PlayerPrefs.GetInt("ResolutionHeight"))
                {
                    index = i;
                }
            }
            else if (resolutions[i].width == Screen.currentResolution.width)
            {
                // With no saved resolution, the entry matching the monitor's current width and
                // height is chosen; if none matches, the first entry is used.
                if (resolutions[i].height == Screen.currentResolution.height)
                {
                    index = i;
                }
            }
        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = index;
        // Applies and saves the chosen entry at once, so a stored width and height exist from the
        // first launch on.
        SetResolution(index);
    }

    private void InitializeGraphicsLevel()
    {
        // Index 2 maps to SetHighQuality in SetQuality, and the dropdown is given the same index.
        int graphicsLevel = PlayerPrefs.GetInt("GraphicsLevel", 2); // Default to high quality
        SetQuality(graphicsLevel);
        graphicsDropdown.value = graphicsLevel;
    }

    void Update()
    {
        // Mute and fade out audio
        if (isMuted)
        {
            musicAudioSource.GetComponent<AudioSource>().volume -= muteFadeOutValue;
        }
    }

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

    public void SetQuality(int qualityIndex)
    {
        // Values other than 0, 1 or 2 change no quality setting but are still saved.
        switch (qualityIndex)
        {
            case 0:
                qualityManager.SetLowQuality();
                break;
            case 1:
                qualityManager.SetMediumQuality();
                break;
            case 2:
                qualityManager.SetHighQuality();
                break;
        }
        PlayerPrefs.SetInt("GraphicsLevel", qualityIndex);
        PlayerPrefs.Save();
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;

        // Save the fullscreen state to player prefs
        PlayerPrefs.SetString("IsFullscreen", isFullscreen.ToString());
        PlayerPrefs.Save();
    }

    public void SetResolution(int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);

        // Save the resolution to player prefs
        PlayerPrefs.SetInt("ResolutionWidth", resolution.width);
        PlayerPrefs.SetInt("ResolutionHeight", resolution.height);
        PlayerPrefs.Save();
    }

    public void Continue()
    {
        fade.SetTrigger("FadeIn");
        Mute();
        // The build index is the stored turn number plus 3, so turn 0 loads scene 3 and turn 2
        // loads scene 5.
        StartCoroutine(WaitAndChangeScene(PersistenceManager.instance.suzerainUserSettings[0].turnNo + 3));
    }

    public void NewGameConfirmationYes()
    {
        fade.SetTrigger("FadeIn");
        Mute();
        StartCoroutine(WaitAndResetGameData());
        // Both coroutines wait fadeTime, so the data reset and the scene activation happen once
        // the fade has had that long to run.
        StartCoroutine(WaitAndChangeScene(2));
    }

    public void NewGameConfirmationNo()
    {
        newGameConfirmationPanel.SetActive(false);
        menuPanel.SetActive(true);
    }

    public void NewGame()
    {
        // Active only when a stored turn exists, so the player is asked before that progress is
        // reset.
        if (continueButton.activeSelf)
        {
            newGameConfirmationPanel.SetActive(true);
            menuPanel.SetActive(false);
        }
        else
        {
            fade.SetTrigger("FadeIn");
            Mute();
            StartCoroutine(WaitAndResetGameData());
            StartCoroutine(WaitAndChangeScene(2));
        }
    }

    public void SkipPrologue()
    {
        fade.SetTrigger("FadeIn");
        StartCoroutine(WaitAndResetGameData());
        // Loads build index 4 instead of 2, after the same delayed data reset.
        StartCoroutine(WaitAndChangeScene(4));
    }

    public void Options()
    {
        menuPanel.SetActive(false);
        optionsPanel.SetActive(true);
        creditsPanel.SetActive(false);
    }

    public void Credits()
    {
        menuPanel.SetActive(false);
        optionsPanel.SetActive(false);
        creditsPanel.SetActive(true);
    }

    public void Back()
    {
        menuPanel.SetActive(true);
        optionsPanel.SetActive(false);
        creditsPanel.SetActive(false);
    }

    public void Mute()
    {
        isMuted = true;
    }

    public void Exit()
    {
        Application.Quit();
    }

    IEnumerator WaitAndResetGameData()
    {
        yield return new WaitForSeconds(fadeTime);
        ResetGameData();
    }

    IEnumerator WaitAndChangeScene(int sceneNumber)
    {
        // While allowSceneActivation is false, Unity loads the scene in the background but does
        // not switch to it, and progress stops at 0.9.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneNumber);

        // Hold activation until the fade has finished
        asyncLoad.allowSceneActivation = false;
        yield return new WaitForSeconds(fadeTime);
        asyncLoad.allowSceneActivation = true;
    }

    void ResetGameData()
    {
        try
        {
            // Errors here are logged as a stack trace and do not stop the scene change started
            // alongside.
            PersistenceManager.instance.ResetGameData(false);
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
