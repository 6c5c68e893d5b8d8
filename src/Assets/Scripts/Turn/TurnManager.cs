/*
 * Tracks progress through one month turn. InitializeTurnData loads the turn's non-optional
 * conversations, bills and decisions from VariableManager, collects their group names and counts
 * the ones already done. Each Finish method marks the named item done on its token and in
 * VariableManager's lists, copies the Dialogue System variables into the first user-settings entry
 * and saves it, then refreshes indicators, recounts and, two seconds later, checks whether the
 * game or the turn can end. A true value in any game-end Lua variable leads to EndGame and the
 * Epilogue scene; otherwise enough finished items reveal the end-month button. EndTurn fades out
 * and, after a delay, loads the next scene. Grouped items lower the number needed, so one item per
 * group is enough.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * TurnManager is the manager for "Month" turns. It is responsible for displaying
 * the appropriate buttons and indicators depending on the number/type of conversations, bills and decisions.
 * All done counts are refreshed whenever a single conversation, bill or decision is finished.
 */
public class TurnManager : MonoBehaviour
{
    
    /// <summary>
    /// Month number of this scene; Start copies it into the saved settings, and it selects the
    /// chapter achievements and the demo ending.
    /// </summary>
    [HideInInspector]
    public int turnNo;
    /// <summary>
    /// Required items for the turn, filled by InitializeTurnData; the done counts and end
    /// requirements are computed from these three lists.
    /// </summary>
    public List<Conversation> currentTurnConversations;
    public List<Bill> currentTurnBills;
    public List<Decision> currentTurnDecisions;
    public TokenManager tokenManager;
    public VariableManager variableManager;
    public VariableUpdateManager variableUpdateManager;
    /// <summary>
    /// The three done counts are rebuilt by CalculateTotalDoneCount from the items' done flags, so
    /// increments made elsewhere in this class are replaced at the next recount.
    /// </summary>
    public int conversationDoneCount;
    /// <summary>
    /// Distinct non-empty group names seen in the current conversations; each group lowers the
    /// required conversation count so that one member is enough. The bill and decision group lists
    /// below work the same way.
    /// </summary>
    public List<string> listOfConversationGroups = new List<string>();
    public int billDoneCount;
    public List<string> listOfBillGroups = new List<string>();
    public int decisionDoneCount;
    public List<string> listOfDecisionGroups = new List<string>();
    /// <summary>
    /// Sum of the three done counts, compared by CanEndTurn against the sum of the three
    /// requirements.
    /// </summary>
    public int totalDoneCount;
    /// <summary>
    /// Derived by CalculateTurnEndValues each time CanEndTurn runs, so values set in the inspector
    /// are replaced.
    /// </summary>
    public int numberOfConversationsToEndTurn;
    public int numberOfBillsToEndTurn;
    public int numberOfDecisionsToEndTurn;
    public GameObject endMonthButton;
    public GameObject fadeIn;
    public GameObject fadeInDate;
    public AudioManager audioManager;
    public Animator saveIcon;
    public AchievementsManager achievementsManager;
    
    public int showCursorAfterSeconds = 2;
    public int triggerFamilyConversationAfterSeconds = 1;
    public int nextTurnAfterSeconds = 5;
    
    /// <summary>
    /// Names of Dialogue System Lua variables; if any of them is true when a check runs, the game
    /// ends instead of the turn.
    /// </summary>
    public List<string> gameEndVariables = new List<string>();
    
    public void InitializeTurnData()
    {
        try
        {
            //remove optional conversations
            currentTurnConversations =
                variableManager.LoadTurnConversations().FindAll(c => c.isConversationOptional == false);
            // Optional items are left out of all three lists, so they add neither to the done
            // counts nor to the requirements.
            currentTurnBills = variableManager.LoadTurnBills().FindAll(b => b.isBillOptional == false);
            currentTurnDecisions = variableManager.LoadTurnDecisions().FindAll(d => d.isDecisionOptional == false);

            conversationDoneCount = 0;
            foreach (var c in currentTurnConversations)
            {
                // An empty group name marks an ungrouped item; a shared name is added only once,
                // because IndexOf is checked before adding.
                if (c.conversationGroupName != string.Empty
                    && listOfConversationGroups.IndexOf(c.conversationGroupName) == -1)
                {
                    listOfConversationGroups.Add(c.conversationGroupName);
                }
                if (c.isConversationDone)
                {
                    conversationDoneCount++;
                }
            }

            billDoneCount = 0;
            foreach (var b in currentTurnBills)
            {
                if (b.billGroupName != string.Empty && listOfBillGroups.IndexOf(b.billGroupName) == -1)
                {
                    listOfBillGroups.Add(b.billGroupName);
                }
                if (b.isBillDone)
                {
                    billDoneCount++;
                }
            }
        
            decisionDoneCount = 0;
            foreach (var d in currentTurnDecisions)
            {
                if (d.decisionGroupName != string.Empty && listOfDecisionGroups.IndexOf(d.decisionGroupName) == -1)
                {
                    listOfDecisionGroups.Add(d.decisionGroupName);
                }
                if (d.isDecisionDone)
                {
                    decisionDoneCount++;
                }
            }

            // Sets totalDoneCount; the per-type counts it rebuilds match the ones counted above.
            CalculateTotalDoneCount();
        }
        catch (Exception e)
        {
            // A failure while loading is only logged, leaving whatever lists and counts had been
            // set before it.
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Started by every Finish method. The two-second wait lets WaitAndRunUpdateCycle, which waits
    /// one second, run its update cycle first. Game end is checked before turn end, so when both
    /// hold, only EndGame runs.
    /// </summary>
    public IEnumerator CheckForGameOrTurnEnd()
    {
        yield return new WaitForSeconds(2);
        if (CanEndGame())
        {
            EndGame();
        }
        else if (CanEndTurn())
        {
            ShowEndMonthButton();
        }
    }
    
    private void Start()
    {
        try
        {
            // Stores this scene's month in the first settings entry and saves it before the
            // variables are restored.
            PersistenceManager.instance.suzerainUserSettings[0].turnNo = turnNo;
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        
            // RevertToDefault resets the dialogue database to its defaults before the saved
            // variables are applied, so variables absent from the save take their default values.
            PersistentDataManager.ApplySaveData(
                PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables, 
                DatabaseResetOptions.RevertToDefault);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Called with the conversation's name when it ends; lastSentence only adds detail to the error
    /// message.
    /// </summary>
    public void FinishConversation(string conversationName, string lastSentence = "")
    {
        try
        {
            // Cleared before anything can throw, so isUIOn is reset even when a later step fails.
            GameManager.instance.isUIOn = false;
            // This increment is replaced when CalculateTotalDoneCount below recounts from the done
            // flags.
            conversationDoneCount++;
            var conversation = variableManager.allConversations.Find(ac => ac.conversationName == conversationName);

            if (conversation != null)
            {
                // The conversation counts as done only if its game-condition Lua variable is true;
                // otherwise nothing is marked and only an error is logged, yet the save and
                // refresh below still run.
                if (DialogueLua.GetVariable(conversation.gameConditionToEvaluate).AsBool)
                {
                    GameObject token = tokenManager.GetTokenByName(conversation.tokenName);

                    if (token != null)
                    {
                        // A token may carry a Token, a CountryToken or both, and the conversation
                        // is marked in each component found. If the name is missing from a
                        // component's list, Find returns null, the assignment throws, and the
                        // catch below skips every later step.
                        if (token.GetComponent<Token>() != null)
                        {
                            token.GetComponent<Token>()
                                .conversations.Find(c => c.conversationName == conversationName)
                                .isConversationDone = true;
                        }
                    
                        if (token.GetComponent<CountryToken>() != null)
                        {
                            token.GetComponent<CountryToken>()
                                .conversations.Find(c => c.conversationName == conversationName)
                                .isConversationDone = true;
                        }
                    }
                    
                    // Both VariableManager lists are marked before SaveConversations persists
                    // them.
                    variableManager.allConversations.Find(ac => ac.conversationName == conversationName).isConversationDone = true;
                    variableManager.allTurnConversations.Find(atc => atc.conversationName == conversationName).isConversationDone = true;
                    variableManager.SaveConversations();
                }
                else
                {
                    if (lastSentence == "")
                    {
                        Log.Error("Conversation ended abruptly. There is a broken link or GameCondition is not " +
                                  "set before the scene is done: " + conversation.conversationName);
                    }
                    else
                    {
                        Log.Error("Conversation ended abruptly. There is a broken link or GameCondition is not " +
                                  "set before the scene is done: " + conversation.conversationName +
                                  " with the last sentence: " + lastSentence);
                    }
                }
            }
        
            // Runs even when no conversation matched the name, so the Lua state is saved after
            // every finish.
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        
            tokenManager.EnableAllIndicators();
            saveIcon.SetTrigger("SaveIcon");

            // The update cycle starts now but runs after one second, which is after the recount
            // and before the two-second end check.
            StartCoroutine(WaitAndRunUpdateCycle());
            CalculateTotalDoneCount();
            StartCoroutine(CheckForGameOrTurnEnd());
            achievementsManager.CheckForConversationAchievements();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void FinishBill(string billName)
    {
        try
        {
            GameManager.instance.isUIOn = false;
            billDoneCount++;
            var bill = variableManager.allBills.Find(ab => ab.billName == billName);

            if (bill != null)
            {
                // Finishing a bill always sets its completion variable to true; unlike
                // conversations, there is no condition to check first.
                DialogueLua.SetVariable(bill.variableToSetOnBillCompletion, true);

                GameObject token = tokenManager.GetTokenByName(bill.tokenName);

                // Only a Token component is updated here; bills are not looked up on CountryToken.
                if (token != null && token.GetComponent<Token>() != null)
                {
                    token.GetComponent<Token>().bills.Find(b => b.billName == billName).isBillDone = true;
                }
            
                variableManager.allBills.Find(ab => ab.billName == billName).isBillDone = true;
                variableManager.allTurnBills.Find(atb => atb.billName == billName).isBillDone = true;
                variableManager.SaveBills();
            }
        
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        
            tokenManager.EnableAllIndicators();
            saveIcon.SetTrigger("SaveIcon");

            StartCoroutine(WaitAndRunUpdateCycle());
            CalculateTotalDoneCount();
            StartCoroutine(CheckForGameOrTurnEnd());
            achievementsManager.CheckForBillAchievements();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void FinishDecision(string decisionName)
    {
        try
        {
            GameManager.instance.isUIOn = false;
            decisionDoneCount++;
            var decision = variableManager.allDecisions.Find(ad => ad.decisionName == decisionName);

            if (decision != null)
            {
                // Decisions follow the same steps as FinishBill: the completion variable is set,
                // then the token and both VariableManager lists are marked before saving.
                DialogueLua.SetVariable(decision.variableToSetOnDecisionCompletion, true);

                GameObject token = tokenManager.GetTokenByName(decision.tokenName);

                if (token != null && token.GetComponent<Token>() != null)
                {
                    token.GetComponent<Token>().decisions.Find(d => d.decisionName == decisionName).isDecisionDone = true;
                }
            
                variableManager.allDecisions.Find(ad => ad.decisionName == decisionName).isDecisionDone = true;
                variableManager.allTurnDecisions.Find(atd => atd.decisionName == decisionName).isDecisionDone = true;
                variableManager.SaveDecisions();
            }
        
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        
            tokenManager.EnableAllIndicators();
            saveIcon.SetTrigger("SaveIcon");

            StartCoroutine(WaitAndRunUpdateCycle());
            CalculateTotalDoneCount();
            StartCoroutine(CheckForGameOrTurnEnd());
            achievementsManager.CheckForDecisionAchievements();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /**
     * We need to recalculate this in case of changes in conversations and bills (a value change might lead to a conversation or a bill's appearance)
     */
    IEnumerator WaitAndRunUpdateCycle()
    {
        yield return new WaitForSeconds(1);
        variableUpdateManager.RunUpdateCycle();
        // Indicators are enabled again because the refresh in the Finish method ran before the
        // update cycle could change any values.
        tokenManager.EnableAllIndicators();
    }
    
    public void ShowEndMonthButton()
    {
        // Only triggers the Show animation; EndTurn later triggers Hide on the same Animator.
        endMonthButton.GetComponent<Animator>().SetTrigger("Show");
    }
    
    bool CanEndTurn()
    {
        try
        {
            CalculateTurnEndValues();
            // Done items of all types are pooled, so extra done items of one type can make up for
            // another, and every done member of a group counts. Example: requirements 3, 1 and 2
            // need a total of 6 done items.
            return totalDoneCount >= numberOfConversationsToEndTurn
                                   + numberOfBillsToEndTurn
                                   + numberOfDecisionsToEndTurn;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return false;
        }
    }

    public void CalculateTotalDoneCount()
    {
        // Counts are rebuilt from zero on each call, so repeated calls give the same result.
        conversationDoneCount = 0;
        foreach (var c in currentTurnConversations)
        {
            if (c.isConversationDone)
            {
                conversationDoneCount++;
            }
        }
        
        billDoneCount = 0;
        foreach (var b in currentTurnBills)
        {
            if (b.isBillDone)
            {
                billDoneCount++;
            }
        }

        decisionDoneCount = 0;
        foreach (var d in currentTurnDecisions)
        {
            if (d.isDecisionDone)
            {
                decisionDoneCount++;
            }
        }
        
        totalDoneCount = conversationDoneCount + billDoneCount + decisionDoneCount;
    }

    public void CalculateTurnEndValues()
    {
        // Each group lowers the requirement by its size minus one, leaving one required item per
        // group. Example: 5 conversations with one group of 3 give 5 - (3 - 1) = 3; a group of one
        // changes nothing.
        numberOfConversationsToEndTurn = currentTurnConversations.Count;
        foreach (var cg in listOfConversationGroups)
        {
            var conversationGroupCount = 
                currentTurnConversations.FindAll(c => c.conversationGroupName == cg).Count;
            numberOfConversationsToEndTurn = numberOfConversationsToEndTurn - (conversationGroupCount -1);
        }
        
        numberOfBillsToEndTurn = currentTurnBills.Count;
        foreach (var bg in listOfBillGroups)
        {
            var billGroupCount = currentTurnBills.FindAll(b => b.billGroupName == bg).Count;
            numberOfBillsToEndTurn = numberOfBillsToEndTurn - (billGroupCount-1);
        }
        
        numberOfDecisionsToEndTurn = currentTurnDecisions.Count;
        foreach (var dg in listOfDecisionGroups)
        {
            var decisionGroupCount = currentTurnDecisions.FindAll(d => d.decisionGroupName == dg).Count;
            numberOfDecisionsToEndTurn = numberOfDecisionsToEndTurn - (decisionGroupCount-1);
        }
    }

    void CheckForChapterFinishAchievements()
    {
        // Runs only when the build has Steam enabled; turns 3, 6 and 8 unlock chapters 1, 2 and 3,
        // and other turns unlock nothing.
        if (PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            switch (turnNo)
            {
                case 3:
                    achievementsManager.UnlockChapter1SteamAchievement();
                    break;
                case 6:
                    achievementsManager.UnlockChapter2SteamAchievement();
                    break;
                case 8:
                    achievementsManager.UnlockChapter3SteamAchievement();
                    break;
                default:
                    break;
            }
        }
    }

    bool CanEndGame()
    {
        try
        {
            // Any one true variable is enough; an empty list never ends the game, and a failure
            // while reading is logged and treated as false.
            foreach (var gameEndVariable in gameEndVariables)
            {
                if (DialogueLua.GetVariable(gameEndVariable).AsBool)
                {
                    return true;
                }
            }

            return false;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return false;
        }
    }
    
    public void EndTurn() 
    {
        try
        {
            // Hides the button, fades out, mutes audio and hides the cursor at once; the scene
            // load follows after nextTurnAfterSeconds.
            endMonthButton.GetComponent<Animator>().SetTrigger("Hide");

            fadeIn.SetActive(true);
            fadeIn.GetComponent<Animator>().SetTrigger("FadeIn");
            audioManager.Mute();
            GameManager.instance.isCursorOn = false;

            CheckForChapterFinishAchievements();

            StartCoroutine(GoToNextTurnAfterSeconds(nextTurnAfterSeconds));
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    
    private void EndGame() 
    {
        try
        {
            fadeIn.SetActive(true);
            fadeIn.GetComponent<Animator>().SetTrigger("FadeIn");
            // Unlike EndTurn, the date overlay is switched off, and there is no end-month button
            // to hide.
            fadeInDate.SetActive(false);
            audioManager.Mute();
            GameManager.instance.isCursorOn = false;

            achievementsManager.UnlockChapter4SteamAchievement();
            
            // Uses the same delay as a turn change.
            StartCoroutine(EndGameAfterSeconds(nextTurnAfterSeconds));
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    IEnumerator GoToNextTurnAfterSeconds(int nextTurnAfterSeconds)
    {
        yield return new WaitForSeconds(nextTurnAfterSeconds);
        try
        {
            // The Lua state is saved before the scene is unloaded; LevelWillBeUnloaded then
            // notifies the Dialogue System that the level is going away, and the backup file is
            // refreshed after the save.
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
            PersistentDataManager.LevelWillBeUnloaded();
            PersistenceManager.instance.UpdateBackupSaveFile();
            
            // In a Demo build, finishing turn 2 stores turnNo -1 and loads DemoEnding instead of
            // the next scene. Otherwise the next build index is loaded, so the next month's scene
            // must follow this one in the build order.
            if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Demo" && turnNo == 2)
            {
                PersistenceManager.instance.suzerainUserSettings[0].turnNo = -1;
                PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
                
                SceneManager.LoadScene("DemoEnding");
            }
            else
            {
                SceneManager.LoadScene(GameManager.instance.currentSceneIndex + 1);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    
    IEnumerator EndGameAfterSeconds(int endGameAfterSeconds)
    {
        yield return new WaitForSeconds(endGameAfterSeconds);
        try
        {
            // Before saving, the settings store turnNo 12 and clear the dialogue entry, timeline
            // index and background, so no mid-dialogue position is kept; then the same save,
            // unload and backup steps as a turn change run before Epilogue loads.
            PersistenceManager.instance.suzerainUserSettings[0].turnNo = 12;
            PersistenceManager.instance.suzerainUserSettings[0].currentDialogueEntryId = -1;
            PersistenceManager.instance.suzerainUserSettings[0].timelineIndex = -1;
            PersistenceManager.instance.suzerainUserSettings[0].currentBackgroundImage = "";

            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
            PersistentDataManager.LevelWillBeUnloaded();
            PersistenceManager.instance.UpdateBackupSaveFile();
            
            SceneManager.LoadScene("Epilogue");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
