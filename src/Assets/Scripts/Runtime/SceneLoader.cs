/*
 * Brings the scene up in timed stages, each started by the previous one, so a failure in any stage
 * stops the rest of the chain. Start schedules Init after activationDelay seconds, and Init starts
 * ActivateTokens, which starts ActivateDialogueManager. That stage clears isLoading, then starts
 * LoadStatValues and WaitAndInitializePanels side by side. Update copies isLoading onto the
 * loading text every frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public float activationDelay;
    public GameObject fade;
    /// <summary>
    /// Starts true so the loading text shows from the first frame until ActivateDialogueManager
    /// clears it.
    /// </summary>
    public bool isLoading = true;
    public TopLeftPanel topLeftPanel;
    public BudgetPanel budgetPanel;
    public TokenManager tokenManager;
    public GameObject rightPanelButtonContainer;
    public GameObject offScreenIndicatorManager;
    public GameObject conversationOffScreenIndicatorManager;
    public GameObject inputManager;
    public GameObject dialogueManager;
    public TurnManager turnManager;
    public SoundEffectManager soundEffectManager;
    public VariableUpdateManager variableUpdateManager;
    public GameObject loadingText;

    // Start is called before the first frame update
    void Start()
    {
        // Update backup file
        PersistenceManager.instance.CreateBackupSaveFile();
        // Invoke looks Init up by this name string, so renaming Init without updating the string
        // leaves the call with nothing to run.
        Invoke("Init", activationDelay);
    }

    void Update()
    {
        loadingText.SetActive(isLoading);
    }

    private void Init()
    {
        PersistenceManager.instance.GetComponent<HotfixManager>().ApplyHotfixes();
        StartCoroutine(ActivateTokens());
    }

    IEnumerator ActivateTokens()
    {
        // Resumes at the end of the current frame, after rendering, instead of running at once.
        yield return new WaitForEndOfFrame();
        try
        {
            tokenManager.tokenContainer.SetActive(true);
            turnManager.InitializeTurnData();
            StartCoroutine(ActivateDialogueManager());
        }
        catch (Exception ex)
        {
            // An exception ends this stage before the next coroutine is started, so all later
            // stages are skipped and only the stack trace is logged.
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator ActivateDialogueManager()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            dialogueManager.SetActive(true);
            fade.GetComponent<Animator>().SetTrigger("FadeOut");
            offScreenIndicatorManager.SetActive(true);
            conversationOffScreenIndicatorManager.SetActive(true);
            isLoading = false;
            StartCoroutine(LoadStatValues());
            StartCoroutine(WaitAndInitializePanels());
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator LoadStatValues()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            topLeftPanel.LoadStatValues();
            // Copied after LoadStatValues so the budget panel receives the value that call
            // produced.
            budgetPanel.currentBudget = topLeftPanel.budget;
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    IEnumerator WaitAndInitializePanels()
    {
        // Waits one second of scaled time after the dialogue stage before the panels, indicators,
        // turn check and timeline sound start.
        yield return new WaitForSeconds(1f);
        try
        {
            variableUpdateManager.InitializePanels();
            tokenManager.EnableAllIndicators();
            StartCoroutine(turnManager.CheckForGameOrTurnEnd());
            soundEffectManager.PlaySoundEffect("Timeline");
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
