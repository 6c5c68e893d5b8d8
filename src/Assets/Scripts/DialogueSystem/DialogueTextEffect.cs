/*
 * Drives input and scrolling for the dialogue log. While text is typing, it auto-scrolls the log
 * to the bottom and blocks manual scrolling. A left click on the center panel or on conversation
 * text, or Space, tells the Dialogue System to continue. isOnAnyKeyword is computed each frame
 * from the conversation texts' TMP_TextSelector_B components and blocks click-to-continue while
 * the cursor is over a keyword. OnCharacter starts the auto-scroll, and OnTextEnd restores manual
 * scrolling 0.75 seconds later.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using TMPro.Examples;

public class DialogueTextEffect : MonoBehaviour
{
    public GameObject continueButton;
    public float scrollDownSpeed = 0.75f;
    public float skipTextScrollDownSpeed = 0.1f;
    public ScrollRect scrollRect;
    private InputManager inputManager;
    public GameObject centerPanelContainer;
    private List<GameObject> conversationTextList = new List<GameObject>();
    public GameObject codexPanel;
    public CodexMain codexMain;
    public NotepadPanel notepadPanel;
    public bool isOnAnyKeyword;   
    private ConversationLogUI conversationLogUI;    
    
    /// <summary>
    /// Polled in Update. It is changed only through ShouldScrollToBottom, which applies the value
    /// at the end of the frame.
    /// </summary>
    public bool scrollToBottom;

    private DialoguePanel dialoguePanel;

    void Start()
    {
        try
        {
            HideContinueButton();

            inputManager = GameObject.Find("InputManager").GetComponent<InputManager>();
            conversationLogUI = GetComponent<ConversationLogUI>();
            
            dialoguePanel = centerPanelContainer.GetComponent<DialoguePanel>();
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    void Update()
    {
        //scroll dialogue a little bit to the bottom
        if (scrollToBottom && scrollRect.verticalNormalizedPosition > 0f)
        {
            // Lerping toward -0.5 instead of 0 lets the position pass 0 after a finite number of
            // frames. For example, with t = 0.1 starting from 1.0, it goes to 0.85, then 0.715,
            // and so on until it reaches 0 or below.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, -0.5f, skipTextScrollDownSpeed);
            if (scrollRect.verticalNormalizedPosition <= 0f)
            {
                ShouldScrollToBottom(false);
            }         
        }        

        //check if cursor is hovering over any dialogue subjects
        if (conversationLogUI != null)
        {
            // Both checks run each frame. With no conversation texts, Any is false and All is
            // true, so the flag ends up false.
            if (conversationLogUI.instantiatedConversationTexts.Any(i => i.GetComponent<TMP_TextSelector_B>().isOnKeyword))
            {
                isOnAnyKeyword = true;
            }

            if (conversationLogUI.instantiatedConversationTexts.All(i => !i.GetComponent<TMP_TextSelector_B>().isOnKeyword))
            {
                isOnAnyKeyword = false;
            }
        }

        if (inputManager.raycastResults.Count > 0)
        {
            if (inputManager.raycastResults[0].gameObject != null)
            {
                // Only the topmost raycast hit counts. A click continues only when it lands on the
                // center panel or on a conversation text.
                if (inputManager.raycastResults[0].gameObject.tag == "CenterPanel" || inputManager.raycastResults[0].gameObject.tag == "ConversationText")
                {
                    if (Input.GetMouseButtonDown(0) && !isOnAnyKeyword)
                    {
                        // Continue is sent to the Dialogue System as a sequencer message; then
                        // OnTextEnd schedules manual scrolling to come back.
                        DialogueManager.Instance.SendMessage("OnSequencerMessage", "Continue");
                        OnTextEnd();
                    }
                }
                else
                {
                    // When the pointer is over anything else, the keyword hover state is cleared
                    // on every conversation text.
                    foreach (var conversationText in conversationLogUI.instantiatedConversationTexts)
                    {
                        conversationText.GetComponent<TMP_TextSelector_B>().isOnKeyword = false;
                        conversationText.GetComponent<TMP_TextSelector_B>().selectedKeyword = "";
                        conversationText.GetComponent<TMP_TextSelector_B>().isHoveringObject = false;
                    }
                }
            }                    
        }

        if (Input.GetKeyDown(KeyCode.Space) && dialoguePanel.isOn == true && notepadPanel.isNotepadTextFocused == false) //only allow space to continue dialogue when notepad is not focused
        {
            if (EventSystem.current.currentSelectedGameObject?.name != "CodexSearchBar") //only allow space to continue dialogue when codex search bar is not focused
            {
                DialogueManager.Instance.SendMessage("OnSequencerMessage", "Continue");
                OnTextEnd();
            }
        }
    }

    public void ShouldScrollToBottom(bool value)
    {
        // The change is deferred to the end of the frame by the coroutine below, so Update in the
        // current frame still sees the old value.
        StartCoroutine(ShouldScrollToBottomAfterFrameEnd(value));
    }

    IEnumerator ShouldScrollToBottomAfterFrameEnd(bool value)
    {
        yield return new WaitForEndOfFrame();

        scrollToBottom = value;
    }

    public void OnCharacter()
    {
        try
        {
            HideContinueButton();
            
            ShouldScrollToBottom(true);

            // Manual vertical scrolling stays off while text is typing until OnTextEnd's delay
            // runs out.
            scrollRect.vertical = false;
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    public void OnTextEnd()
    {
        try
        {
            StartCoroutine(DisableScrollingToBottomAfterSeconds());
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    IEnumerator DisableScrollingToBottomAfterSeconds()
    {
        yield return new WaitForSeconds(0.75f);

        scrollRect.vertical = true;
    }

    public void HideContinueButton()
    {
        try
        {
            continueButton.SetActive(false);            
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }

    public void ShowContinueButton()
    {
        try
        {
            continueButton.SetActive(true);
        }
        catch (System.Exception exception)
        {
            Log.Error(exception.StackTrace);
        }
    }
}
