/*
 * Implements an in-game developer console. While GameManager reports debug mode, the backquote key
 * slides the panel in or out through its Animator, and Enter submits the input field.
 * ProcessDebugCommand reads and clears the typed text, then routes it to the first command whose
 * keyword appears anywhere in it; if none appears, it falls back to reading or writing a Dialogue
 * System Lua variable. Handlers report back through LogText, which adds a new entry at the top of
 * the log list. Each handler catches its own exceptions and passes the stack trace to Log.Error.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;

public class DebugConsolePanel : MonoBehaviour
{
    public bool isDebugConsolePanelOn;
    public InputField inputField;
    public Button submitButton;
    public GameObject logContent;
    public GameObject templateLog;
    /// <summary>
    /// Every group in this list is shown or hidden together by the enable-ui and disable-ui
    /// commands.
    /// </summary>
    public List<CanvasGroup> allCanvasGroups = new List<CanvasGroup>();
    public TurnManager turnManager;
    public TopLeftPanel topLeftPanel;
    public PromisesPanel promisesPanel;
    public DialoguePanel dialoguePanel;
    /// <summary>
    /// Filled in Start from the master dialogue database; VariableCommand matches input against
    /// these entries.
    /// </summary>
    private List<Variable> dialogueSystemVariables = new List<Variable>();
    //Commmand List
    public string startConversationCommand = "start-conversation";
    public string skipConversationCommand = "skip-conversation";
    public string resetGameDataCommand = "reset-game-data";
    public string openPromisesPanelCommand = "open-promises-panel";
    public string loadSceneCommand = "load-scene";
    public string enableUICommand = "enable-ui";
    public string disableUICommand = "disable-ui";
    public VariableUpdateManager variableUpdateManager;

    void Start()
    {
        this.dialogueSystemVariables = DialogueManager.MasterDatabase.variables;
    }

    void Update()
    {
        //Debug Key
        if (GameManager.instance != null && GameManager.instance.isDebugModeOn)
        {
            // Nothing below runs unless a GameManager exists and has debug mode on, so with debug
            // mode off this key does nothing.
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                this.isDebugConsolePanelOn = !this.isDebugConsolePanelOn;
                // The Animator bool drives the panel's open and closed states and is kept equal to
                // the field on every toggle.
                gameObject.GetComponent<Animator>().SetBool("isDebugConsolePanelOn", this.isDebugConsolePanelOn);
            }

            if (this.isDebugConsolePanelOn)
            {
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    // Enter is routed through the submit button's click event, so keyboard and
                    // mouse submission take the same path.
                    this.submitButton.onClick.Invoke();
                }

                // The field is re-selected every frame while the panel is open, so typing keeps
                // landing in the console field after other UI takes focus.
                this.inputField.Select();
                this.inputField.ActivateInputField();
            }
        }
    }
    //Commands
    public void ProcessDebugCommand()
    {
        try
        {
            // The text is captured and the field cleared before dispatch, so the field ends up
            // empty even when a handler throws.
            string userDebugInput = this.inputField.text;
            this.inputField.text = string.Empty;

            // The first match wins, in this order. For example, "start-conversation Intro" goes to
            // StartConversationCommand, while input that contains no keyword is treated as a
            // variable name.
            if (userDebugInput.Contains(this.startConversationCommand))
            {
                StartConversationCommand(userDebugInput);
            }
            else if(userDebugInput.Contains(this.skipConversationCommand))
            {
                SkipConversationCommand(userDebugInput);
            }
            else if(userDebugInput.Contains(this.resetGameDataCommand))
            {
                ResetGameDataCommand(userDebugInput);
            }
            else if(userDebugInput.Contains(this.openPromisesPanelCommand))
            {
                OpenPromisesPanelCommand(userDebugInput);
            }
            else if(userDebugInput.Contains(this.loadSceneCommand))
            {
                LoadSceneCommand(userDebugInput);
            }
            else if(userDebugInput.Contains(this.enableUICommand))
            {
                EnableUICommand();
            }
            else if(userDebugInput.Contains(this.disableUICommand))
            {
                DisableUICommand();
            }
            else
            {
                VariableCommand(userDebugInput);
            }

        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void EnableUICommand()
    {
        try
        {
            foreach (CanvasGroup canvasGroup in this.allCanvasGroups)
            {
                // Full opacity together with interactable restores both visibility and input;
                // disable-ui sets the opposite values.
                canvasGroup.alpha = 1f;
                canvasGroup.interactable = true;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void DisableUICommand()
    {
        try
        {
            foreach (CanvasGroup canvasGroup in this.allCanvasGroups)
            {
                canvasGroup.alpha = 0f;
                canvasGroup.interactable = false;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void StartConversationCommand(string command)
    {
        try
        {
            // Rejects input that is only the keyword, or the keyword plus one character such as a
            // trailing space, since no name would follow it.
            if (command.Length != this.startConversationCommand.Length && command.Length != this.startConversationCommand.Length + 1)
            {
                int startConversationIndex = command.IndexOf(this.startConversationCommand);
                // The name starts one character past the keyword, skipping the separator. In
                // "start-conversation Intro" the keyword is at index 0 with length 18, so the
                // substring begins at 19 and yields "Intro".
                string conversationArguments = command.Substring(startConversationIndex + this.startConversationCommand.Length + 1);
                bool isValidConversationName = false;

                foreach (PixelCrushers.DialogueSystem.Conversation conversation in DialogueManager.MasterDatabase.conversations)
                {
                    // Titles are compared exactly, including case and any surrounding spaces.
                    if(conversation.Title == conversationArguments)
                    {
                        isValidConversationName = true;

                        // A running conversation is stopped first, and conversationDoneCount is
                        // lowered by one beforehand; the skip command raises the count instead
                        // when it stops one.
                        if(DialogueManager.IsConversationActive)
                        {
                            this.turnManager.conversationDoneCount--;
                            DialogueManager.StopConversation();
                        }

                        this.dialoguePanel.StartConversation(conversationArguments);
                        LogText("Starting conversation: " + conversationArguments);

                        break;
                    }
                    else
                    {
                        // The flag ends true only if the loop broke on a match, so any unmatched
                        // name reaches the message below.
                        isValidConversationName = false;
                    }
                }

                if(!isValidConversationName)
                {
                    LogText("Invalid conversation name: \"" + conversationArguments + "\"");
                }
            }
            else
            {
                LogText("Please enter conversation name");
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void SkipConversationCommand(string command)
    {
        try
        {
            if (command.Length != this.startConversationCommand.Length && command.Length != this.startConversationCommand.Length + 1)
            {
                if (DialogueManager.IsConversationActive)
                {
                    // The running conversation is counted as done before it is stopped; when no
                    // conversation is running, nothing happens.
                    this.turnManager.conversationDoneCount++;
                    DialogueManager.StopConversation();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void ResetGameDataCommand(string command)
    {
        try
        {
            PersistenceManager.instance.ResetGameData(true);
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void OpenPromisesPanelCommand(string command)
    {
        try
        {
            this.promisesPanel.OpenPromisesPanel();
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void LoadSceneCommand(string command)
    {
        try
        {
            if (command.Length != this.loadSceneCommand.Length && command.Length != this.loadSceneCommand.Length + 1)
            {
                int loadSceneIndex = command.IndexOf(this.loadSceneCommand);
                // As with conversations, the argument starts one character after the keyword:
                // "load-scene 3" gives "3".
                string sceneArguments = command.Substring(loadSceneIndex + this.loadSceneCommand.Length + 1);
                int sceneNumber;
                bool parseResult = int.TryParse(sceneArguments, out sceneNumber);

                if (!parseResult)
                {
                    LogText("Please enter a valid number");
                }
                else
                {
                    // The number is treated as a build index, and CanStreamedLevelBeLoaded is
                    // false for indices that are not in the build, so no load is attempted for
                    // them.
                    if(Application.CanStreamedLevelBeLoaded(sceneNumber))
                    {
                        SceneManager.LoadScene(sceneNumber);
                    }
                    else
                    {
                        LogText("Scene number doesn't exist");
                    }
                }
            }
            else
            {
                LogText("Please enter scene number");
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    private void VariableCommand(string command)
    {
        try
        {
            // Matches an assignment with single spaces around the equals sign, such as "SomeVar =
            // 5".
            string variableSetPattern = @"\w+ = \w+";
            // Matches a whole signed integer standing alone between whitespace or the ends of the
            // string, so "5" and "-3" match but "5a" does not.
            string numberSetPattern = @"(?<=\s|^)[-+]?\d+(?=\s|$)";

            foreach (Variable variable in this.dialogueSystemVariables)
            {
                // A database variable matches when the value of its first field appears anywhere
                // in the input; the loop stops at the first such variable, in database order.
                if (command.Contains(variable.fields[0].value))
                {
                    if (command.Contains("=") && (Regex.IsMatch(command, variableSetPattern) || Regex.IsMatch(command, numberSetPattern)))
                    {
                        // The name that is actually set is the first space-separated token of the
                        // input, not the matched database entry.
                        string variableToSet = command.Split(' ')[0];
                        // Example: "SuzVar.GovernmentBudget = 5 -save" splits at '=' to " 5
                        // -save". Substring(1) drops the leading space to give "5 -save", and
                        // splitting on " -save" leaves "5".
                        string variableSetValue = command.Split('=')[1].Substring(1);
                        variableSetValue = variableSetValue.Split(new string[] { " -save" }, StringSplitOptions.None)[0];

                        // Integers are set as numbers. Otherwise "true" or "false" (in any letter
                        // case, as bool.TryParse accepts) are set as booleans, and any other text
                        // is refused without setting anything.
                        if (Regex.IsMatch(variableSetValue, numberSetPattern))
                        {
                            DialogueLua.SetVariable(variableToSet, int.Parse(variableSetValue));
                        }
                        else if (bool.TryParse(variableSetValue, out bool variableSetBool))
                        {
                            DialogueLua.SetVariable(variableToSet, variableSetBool);
                        }
                        else
                        {
                            LogText("Please enter a number, true or false");
                            break;
                        }

                        if (command.Contains("-save"))
                        {
                            LogText("Variable: \"" + variableToSet + "\" is now set to: \"" + variableSetValue + "\" and the value is saved");
                        }
                        else
                        {
                            LogText("Variable: \"" + variableToSet + "\" is now set to: \"" + variableSetValue + "\"");
                        }

                        // After a successful set, the update cycle runs so that dependent systems
                        // see the new value at once.
                        this.variableUpdateManager.RunUpdateCycle();
                        break;
                    }
                    else
                    {
                        // Any matched input without a valid assignment is treated as a read, and
                        // the current value is printed as a string.
                        string variableToGet = command.Split(' ')[0];

                        LogText("Variable: \"" + variableToGet + "\" has the current value of \"" + DialogueLua.GetVariable(variableToGet).AsString + "\"");

                        break;
                    }
                }
            }

            // Saving happens after the loop whenever the input contains -save, whichever branch
            // ran. It writes the Dialogue System's save data into the first user settings entry
            // and persists it to disk.
            if (command.Contains("-save"))
            {
                PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void LogText(string text)
    {
        try
        {
            // Each message becomes a new copy of the template placed under the log content.
            GameObject log = Instantiate(this.templateLog);
            log.transform.Find("Text").GetComponent<Text>().text = text;
            log.transform.SetParent(this.logContent.transform);
            // Scale is reset to 1 after reparenting, and the entry is rotated 180 degrees about Z
            // before it is placed first among its siblings, so the newest message comes first in
            // the list.
            log.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            log.GetComponent<RectTransform>().Rotate(new Vector3(0,0,180));
            log.transform.SetAsFirstSibling();
            // The entry is activated only after its text and position are set.
            log.SetActive(true);
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
