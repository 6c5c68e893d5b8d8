/*
 * Unlocks Steam achievements by reading Dialogue System Lua variables after conversations, bills
 * and decisions, and by direct calls at chapter ends. Each public entry point first returns when
 * the build configuration has Steam disabled, then runs a fixed group of private checks. The
 * private checks do no such test of their own and rely on being reached only through those entry
 * points. Every unlock goes to the SteamAchievementsManager, and a check whose condition already
 * held earlier simply requests the same unlock again. The VariableManager object is looked up by
 * name in Start and supplies the bill list for the two count-based checks.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Receives every unlock request by achievement ID; it must be assigned in the Inspector, since
    /// nothing here looks it up.
    /// </summary>
    public SteamAchievementsManager steamAchievementsManager;
    public GameObject variableManager;

    void Start()
    {
        // Found by name; when no such object exists this stays null, and the two bill-count checks
        // then return without doing anything.
        this.variableManager = GameObject.Find("VariableManager");
    }

    /// <summary>
    /// Runs after conversations. The wealth and budget checks are repeated in the bill and decision
    /// groups, so those thresholds are tested whenever any of the three groups runs.
    /// </summary>
    public void CheckForConversationAchievements()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        CheckForWealthSurplusAchievement();
        CheckForBudgetSurplusAchievement();
        CheckForAMorgnaWesCoreAchievement();
    }

    public void CheckForBillAchievements()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        CheckForBludishRightsAchievement();
        CheckForWealthSurplusAchievement();
        CheckForBudgetSurplusAchievement();
        CheckForNumberOfBillsSignedAchievement();
        CheckForNumberOfBillsVetoedAchievement();
    }

    public void CheckForDecisionAchievements()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        CheckForWealthSurplusAchievement();
        CheckForBudgetSurplusAchievement();
        CheckForHawkerPlanAchievement();
    }

    /// <summary>
    /// Passes an arbitrary achievement ID straight through, gated by the same Steam flag as the
    /// grouped checks.
    /// </summary>
    public void UnlockSteamAchievement(string achievementID)
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        this.steamAchievementsManager.UnlockSteamAchievement(achievementID);
    }

    private void CheckForNumberOfBillsSignedAchievement()
    {
        if (this.variableManager == null)
        {
            return;
        }

        // A bill counts as signed when the Lua boolean named by its first signBooleanVariables
        // entry is true. Bills with an empty list are skipped, and any later entries in the list
        // are not consulted.
        int numberOfBillsSignedToUnlockAchievement = 8;
        int numberOfBillsSigned = 0;

        foreach (Bill bill in this.variableManager.GetComponent<VariableManager>().allBills)
        {
            if (bill.signBooleanVariables.Count > 0)
            {
                if (DialogueLua.GetVariable(bill.signBooleanVariables[0].variableName).AsBool)
                {
                    // The counter stops growing once it passes the target: with a target of 8 it
                    // can reach 9 but no higher. Only reaching 8 matters for the unlock.
                    if (numberOfBillsSigned <= numberOfBillsSignedToUnlockAchievement)
                    {
                        numberOfBillsSigned++;
                    }
                }
            }
        }

        if (numberOfBillsSigned >= numberOfBillsSignedToUnlockAchievement)
        {
            this.steamAchievementsManager.UnlockSteamAchievement("Game_Lawmaker");
        }
    }

    private void CheckForNumberOfBillsVetoedAchievement()
    {
        if (this.variableManager == null)
        {
            return;
        }

        // Uses the same scheme as the signed count, but reads each bill's first veto variable;
        // five vetoed bills unlock the achievement.
        int numberOfBillsVetoedToUnlockAchievement = 5;
        int numberOfBillsVetoed = 0;

        foreach (Bill bill in this.variableManager.GetComponent<VariableManager>().allBills)
        {
            if (bill.vetoBooleanVariables.Count > 0)
            {
                if (DialogueLua.GetVariable(bill.vetoBooleanVariables[0].variableName).AsBool)
                {
                    if (numberOfBillsVetoed <= numberOfBillsVetoedToUnlockAchievement)
                    {
                        numberOfBillsVetoed++;
                    }
                }
            }
        }

        if (numberOfBillsVetoed >= numberOfBillsVetoedToUnlockAchievement)
        {
            this.steamAchievementsManager.UnlockSteamAchievement("Game_Obstructionist");
        }
    }

    private void CheckForHawkerPlanAchievement()
    {
        // Both emergency-extension decisions must be true; either one alone unlocks nothing.
        if (DialogueLua.GetVariable("DecisionsVar.Turn05_AutocratEmergency_Extend").AsBool)
        {
            if (DialogueLua.GetVariable("DecisionsVar.Turn08_ExtendEmergency_Extend").AsBool)
            {
                this.steamAchievementsManager.UnlockSteamAchievement("Game_HawkerPlan");
            }
        }
    }

    private void CheckForAMorgnaWesCoreAchievement()
    {
        // The variable is read as an integer, so any value of 7 or more unlocks this achievement.
        if (DialogueLua.GetVariable("SuzVar.AMorgnaWesCore").AsInt >= 7)
        {
            this.steamAchievementsManager.UnlockSteamAchievement("Game_AMorgna");
        }
    }

    private void CheckForWealthSurplusAchievement()
    {
        // Requires personal wealth of at least 5 and the ProVar.Birthplace_Lachaven_Rich flag to
        // be false; while that flag is true this achievement is never requested.
        if (DialogueLua.GetVariable("SuzVar.PersonalWealth").AsInt >= 5)
        {
            if (!DialogueLua.GetVariable("ProVar.Birthplace_Lachaven_Rich").AsBool)
            {
                this.steamAchievementsManager.UnlockSteamAchievement("Game_WealthSurplus");
            }
        }
    }

    private void CheckForBudgetSurplusAchievement()
    {
        // A government budget of 5 or more unlocks this with no other condition.
        if (DialogueLua.GetVariable("SuzVar.GovernmentBudget").AsInt >= 5)
        {
            this.steamAchievementsManager.UnlockSteamAchievement("Game_BudgetSurplus");
        }
    }

    private void CheckForBludishRightsAchievement()
    {
        // Reads the bill's signed flag directly by name rather than going through the
        // VariableManager bill list.
        if (DialogueLua.GetVariable("BillsVar.Turn09_BludishCommission_Signed").AsBool)
        {
            this.steamAchievementsManager.UnlockSteamAchievement("Game_BludishRights");
        }
    }

    /// <summary>
    /// This and each chapter method below send one fixed achievement ID, gated by the Steam flag
    /// like the grouped checks.
    /// </summary>
    public void UnlockPrologueFinishSteamAchievement()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        this.steamAchievementsManager.UnlockSteamAchievement("Prologue_Finish");
    }

    public void UnlockChapter1SteamAchievement()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        this.steamAchievementsManager.UnlockSteamAchievement("Chapter1_Finish");
    }

    public void UnlockChapter2SteamAchievement()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        this.steamAchievementsManager.UnlockSteamAchievement("Chapter2_Finish");
    }

    public void UnlockChapter3SteamAchievement()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        this.steamAchievementsManager.UnlockSteamAchievement("Chapter3_Finish");
    }

    public void UnlockChapter4SteamAchievement()
    {
        if (!PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
        {
            return;
        }

        this.steamAchievementsManager.UnlockSteamAchievement("Chapter4_Finish");
    }
}
