/*
 * Drives an animated dialogue panel that shows a line of text and, when a matching conversant is
 * registered, that speaker's portrait, coloured name and title. ShowContinueDialoguePanel and
 * HideContinueDialoguePanel fire the Show or Hide animator trigger and flip
 * isContinueDialoguePanelOn, but only when the flag says the panel is in the other state.
 * ActivateContinueDialoguePanelConversant records the speaker's name in currentConversantName,
 * which GoToCodexEntry later uses to open the codex on that entry. FocusOnToken instead points the
 * camera at the token named by the current logged conversation.
 */
using PixelCrushers.DialogueSystem;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContinueDialoguePanel : MonoBehaviour
{
    /// <summary>
    /// Guards Show and Hide so repeated calls don't retrigger the animator; within this class only
    /// those two methods change it.
    /// </summary>
    public bool isContinueDialoguePanelOn;

    public RightPanel rightPanel;
    public CodexPanel codexPanel;

    public CodexMain codexMain;
    public ConversantsManager conversantsManager;

    public Button button;
    public TextMeshProUGUI conversationText;
    public GameObject conversant;

    public ConversationLogUI conversationLogUI;
    public TokenManager tokenManager;
    public CameraController cameraController;

    public string currentConversantName;

    /// <summary>
    /// Cached in Start, so Show and Hide need Start to have run first.
    /// </summary>
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void UpdateContinueDialoguePanelText(string conversationTextValue, TMP_FontAsset font)
    {
        conversationText.text = conversationTextValue;
        conversationText.font = font;
    }

    public void ActivateContinueDialoguePanelConversant(string conversantName)
    {
        // Stored before the lookup, so the codex target changes even when no sprite entry matches
        // and the portrait is left as it was.
        currentConversantName = conversantName;

        var conversantWithSprite = conversantsManager.conversantsWithSpriteList.Find(cws => cws.conversant.conversantName == conversantName);

        if (conversantWithSprite != null)
        {
            conversant.SetActive(true);
            conversant.transform.Find("Portrait").GetComponent<Image>().sprite = conversantWithSprite.conversantSprite;

            Color newCol;
            // The colour comes from the Dialogue System Lua actor field ColourHexCode; the bool
            // result of TryParseHtmlString is not checked.
            ColorUtility.TryParseHtmlString(DialogueLua.GetActorField(conversantName, "ColourHexCode").AsString, out newCol);

            conversant.transform.Find("ConversantInformationPanel").Find("ConversantName").GetComponent<TextMeshProUGUI>().color = newCol;
            conversant.transform.Find("ConversantInformationPanel").Find("ConversantName").GetComponent<TextMeshProUGUI>().text = conversantWithSprite.conversant.conversantName.ToUpper();
            conversant.transform.Find("ConversantInformationPanel").Find("ConversantTitle").GetComponent<TextMeshProUGUI>().text = conversantWithSprite.conversant.conversantTitle;
            // The information panel that holds the name and title is hidden each time a conversant
            // is activated.
            conversant.transform.Find("ConversantInformationPanel").gameObject.SetActive(false);
        }
    }

    public void DeactivateContinueDialoguePanelConversant()
    {
        conversant.SetActive(false);
    }

    public void FocusOnToken()
    {
        // Locks the hub camera on the token named by the conversation log's current conversation,
        // then zooms in.
        cameraController.HubCameraLock(tokenManager.GetTokenByName(conversationLogUI.currentConversation.tokenName));
        cameraController.ZoomIn();
    }

    public void ShowContinueDialoguePanel()
    {
        if (!isContinueDialoguePanelOn)
        {
            animator.SetTrigger("Show");
            isContinueDialoguePanelOn = true;
        }
    }

    public void HideContinueDialoguePanel()
    {
        if (isContinueDialoguePanelOn)
        {
            animator.SetTrigger("Hide");
            isContinueDialoguePanelOn = false;
        }
    }

    public void GoToCodexEntry()
    {
        try
        {
            // Opens the codex only if it isn't already open, then jumps to the entry named by
            // currentConversantName; failures are logged as a stack trace and not rethrown.
            if (!rightPanel.isCodexPanelActive) rightPanel.OpenCodexPanel();
            codexMain.GoToCodexEntry(currentConversantName);
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = true;
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }
}
