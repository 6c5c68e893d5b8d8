/*
 * Runs an ownership panel in one of two modes. Opening it in privatisation or nationalisation mode
 * shows that sub-panel, zeroes its two sliders and saves a stage string to the persisted settings.
 * Each slider change writes its value to a dialogue Lua variable and relabels the slider, and
 * Update enables that mode's Done button once either of its sliders is off zero. Hide only
 * animates the panel out and shows a continue panel. Close saves the dialogue variables and, after
 * a short delay, records the conversation stage and starts the follow-up conversation.
 */
using System;
using System.Collections;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PrivatisationNationalisationPanel : MonoBehaviour
{
    /// <summary>
    /// Seconds that WaitAndStartConversation waits after Close before it starts the conversation,
    /// giving the Hide animation time to play.
    /// </summary>
    public float animationDelayTime = .2f;
    /// <summary>
    /// Guards every open and close method and the Done-button checks in Update; it stays true from
    /// an Open call until Hide or Close.
    /// </summary>
    public bool isPrivatisationNationalisationPanelOn;
    public string conversationToStart;
    public GameObject nationalisationPanel;
    public GameObject privatisationPanel;
    public Slider SSCSlider;
    public Slider NedamSlider;
    public Slider HOSSlider;
    public Slider BergiaSteelSlider;
    public TextMeshProUGUI SSCSliderText;
    public TextMeshProUGUI NedamSliderText;
    public TextMeshProUGUI HOSSliderText;
    public TextMeshProUGUI BergiaSteelSliderText;
    /// <summary>
    /// Names of the dialogue Lua variables that receive each slider's value as a number.
    /// </summary>
    public string SSCVariableName;
    public string NedamVariableName;
    public string HOSVariableName;
    public string BergiaSteelVariableName;
    public OnTurnStart onTurnStart;
    public DialoguePanel dialoguePanel;
    public RightPanel rightPanel;
    public CodexMain codexMain;
    public CodexPanel codexPanel;
    public Button privatisationDoneButton;
    public Button nationalisationDoneButton;
    public Color unchangedTextColour;
    public Color changedTextColour;
    Animator animator;
    public ContinuePanel continuePanel;

    void Start()
    {
        try
        {
            animator = GetComponent<Animator>();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    void Update()
    {
        if (isPrivatisationNationalisationPanelOn)
        {
            // A Done button is usable only when at least one slider in its mode has moved off 0;
            // for example, SSC at 0 and Nedam at 2 enables privatisation Done.
            privatisationDoneButton.interactable = SSCSlider.value != 0 || NedamSlider.value != 0;
            nationalisationDoneButton.interactable = HOSSlider.value != 0 || BergiaSteelSlider.value != 0;
        }
    }

    public void GoToCodexEntry(string codexEntryName)
    {
        try
        {
            if (!rightPanel.isCodexPanelActive)
            {
                rightPanel.OpenCodexPanel();
            }

            codexMain.GoToCodexEntry(codexEntryName);
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = true;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void OpenPrivatisationPanel()
    {
        try
        {
            // A second open while the panel is already up does nothing, so the saved stage and the
            // slider positions are not reset in the middle of a choice.
            if (!isPrivatisationNationalisationPanelOn)
            {
                // Saving the stage string at once records in the persisted settings that the
                // privatisation choice is in progress.
                PersistenceManager.instance.suzerainUserSettings[0].privatisationNationalisationState =
                    "PrivatisationPanelInProgress";
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                    PersistenceManager.instance.suzerainUserSettings);
                animator.SetTrigger("Show");
                privatisationPanel.SetActive(true);
                nationalisationPanel.SetActive(false);
                // Setting Slider.value to 0 fires the slider's change event whenever the value
                // differs, so any handlers wired to it also reset the label and the Lua variable.
                SSCSlider.value = 0;
                NedamSlider.value = 0;
                isPrivatisationNationalisationPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Mirrors OpenPrivatisationPanel, but shows the nationalisation sub-panel and zeroes the HOS
    /// and Bergia Steel sliders instead.
    /// </summary>
    public void OpenNationalisationPanel()
    {
        try
        {
            if (!isPrivatisationNationalisationPanelOn)
            {
                PersistenceManager.instance.suzerainUserSettings[0].privatisationNationalisationState =
                    "NationalisationPanelInProgress";
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                    PersistenceManager.instance.suzerainUserSettings);
                animator.SetTrigger("Show");
                privatisationPanel.SetActive(false);
                nationalisationPanel.SetActive(true);
                HOSSlider.value = 0;
                BergiaSteelSlider.value = 0;
                isPrivatisationNationalisationPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void HidePrivatisationNationalisationPanel()
    {
        try
        {
            if (isPrivatisationNationalisationPanelOn)
            {
                // The sub-panel that is active decides which PanelType is passed to the continue
                // panel.
                if (privatisationPanel.activeSelf)
                {
                    continuePanel.ShowContinuePanel(PanelType.PrivatisationPanel);
                }
                else
                {
                    continuePanel.ShowContinuePanel(PanelType.NationalisationPanel);
                }

                // Hide only animates the panel out and clears the flag; unlike Close, it saves
                // nothing and starts no conversation.
                animator.SetTrigger("Hide");
                isPrivatisationNationalisationPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void ClosePrivatisationNationalisationPanel()
    {
        try
        {
            if (isPrivatisationNationalisationPanelOn)
            {
                // The dialogue variables, including the slider values, are saved here, before the
                // delayed conversation start, so the choice is stored as the panel leaves.
                PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                    PersistenceManager.instance.suzerainUserSettings);
                StartCoroutine(WaitAndStartConversation());
                animator.SetTrigger("Hide");
                isPrivatisationNationalisationPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Each handler relabels its slider in its mode's wording and stores the raw float in its Lua
    /// variable. The two privatisation sliders share one wording and the two nationalisation
    /// sliders share the other.
    /// </summary>
    public void OnSSCSliderChange(float value)
    {
        SetPrivatisationSliderTexts(SSCSliderText, value);
        DialogueLua.SetVariable(SSCVariableName, value);
    }

    public void OnNedamSliderChange(float value)
    {
        SetPrivatisationSliderTexts(NedamSliderText, value);
        DialogueLua.SetVariable(NedamVariableName, value);
    }

    public void OnHOSSliderChange(float value)
    {
        SetNationalisationSliderTexts(HOSSliderText, value);
        DialogueLua.SetVariable(HOSVariableName, value);
    }

    public void OnBergiaSteelSliderChange(float value)
    {
        SetNationalisationSliderTexts(BergiaSteelSliderText, value);
        DialogueLua.SetVariable(BergiaSteelVariableName, value);
    }

    void SetPrivatisationSliderTexts(TextMeshProUGUI sliderText, float value)
    {
        // The float is compared with the whole-number cases 0 to 3. Any other value, including a
        // fraction, matches no case and leaves the label unchanged.
        switch (value)
        {
            // Step 0 is the starting position, so only it uses the unchanged colour and the normal
            // style; steps 1 to 3 move towards full privatisation.
            case 0:
                sliderText.text = "Fully State Owned";
                sliderText.color = unchangedTextColour;
                sliderText.fontStyle = FontStyles.Normal;
                break;

            case 1:
                sliderText.text = "Majority State Owned";
                sliderText.color = changedTextColour;
                sliderText.fontStyle = FontStyles.Italic;
                break;
            
            case 2:
                sliderText.text = "Minority State Owned";
                sliderText.color = changedTextColour;
                sliderText.fontStyle = FontStyles.Italic;
                break;

            case 3:
                sliderText.text = "Fully Privatised";
                sliderText.color = changedTextColour;
                sliderText.fontStyle = FontStyles.Italic;
                break;
        }
    }

    void SetNationalisationSliderTexts(TextMeshProUGUI sliderText, float value)
    {
        // The steps run in the reverse direction: 0 is fully privatised and 3 is fully state
        // owned, so value 2 on a nationalisation slider reads Majority State Owned.
        switch (value)
        {
            case 0:
                sliderText.text = "Fully Privatised";
                sliderText.color = unchangedTextColour;
                sliderText.fontStyle = FontStyles.Normal;
                break;

            case 1:
                sliderText.text = "Minority State Owned";
                sliderText.color = changedTextColour;
                sliderText.fontStyle = FontStyles.Italic;
                break;
            
            case 2:
                sliderText.text = "Majority State Owned";
                sliderText.color = changedTextColour;
                sliderText.fontStyle = FontStyles.Italic;
                break;

            case 3:
                sliderText.text = "Fully State Owned";
                sliderText.color = changedTextColour;
                sliderText.fontStyle = FontStyles.Italic;
                break;
        }
    }

    IEnumerator WaitAndStartConversation()
    {
        // Waits animationDelayTime (0.2 s by default) before touching any state, so the
        // conversation starts after the panel has begun hiding.
        yield return new WaitForSeconds(animationDelayTime);
        try
        {
            PersistenceManager.instance.suzerainUserSettings[0].privatisationNationalisationState =
                "ConversationInProgress";
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
                PersistenceManager.instance.suzerainUserSettings);
            onTurnStart.ActivateUI();
            dialoguePanel.StartConversation(conversationToStart);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
