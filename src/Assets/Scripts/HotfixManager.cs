/*
 * Repairs saved game state in Release builds. ApplyHotfixes runs four fixes in a fixed order. Two
 * of them recompute or set Dialogue System Lua variables and raise shouldSaveVariables. The other
 * two correct token names on named decisions and conversations held by VariableManager and save
 * those through it directly. Once every fix has run, any Lua change is written as a whole into the
 * first user-settings entry and persisted. Each fix checks the build mode itself, so in other
 * builds nothing changes.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System.Linq;
using PixelCrushers.DialogueSystem;

public class HotfixManager : MonoBehaviour
{
    VariableManager variableManager;

    /// <summary>
    /// Raised only by the Lua-variable fixes and not reset in this class, so once true, later
    /// ApplyHotfixes calls on this component save again.
    /// </summary>
    bool shouldSaveVariables;
    public void ApplyHotfixes()
    {
        Hotfix_Decision_IndustrialExpansion();
        Hotfix_Decisions_2ndProject();
        Hotfix_Conversation_MilitaryParade();
        Hotfix_Conversation_PresidentialPowers();

        if (shouldSaveVariables)
        {
            // Comes after all four fixes so a single save captures every Lua change they made.
            PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PersistentDataManager.GetSaveData();
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        }
    }


    void Hotfix_Decision_IndustrialExpansion()
    {
        if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Release")
        {
            // Matches the exact serialized text of the variable set to boolean true; a save
            // holding any other value or formatting is left alone.
            if (PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables.Contains("[\"SuzVar.Economy_Lorren\"]=true")) //This only affects players who had played the game when this bug exists, and doesn't affect new players
            {
                // Rebuilds the value as a count from 0 to 3; for example, the Lorren investment
                // and the Automative expansion chosen without the Morna megaproject gives 2.
                // Either Turn08 option counts once.
                int currentLorrenValue = 0;
                if (DialogueLua.GetVariable("DecisionsVar.Turn04_RegionalInvestment_Lorren").AsBool == true)
                {
                    currentLorrenValue += 1;
                }
                if (DialogueLua.GetVariable("DecisionsVar.Turn06_Megaproject_Morna").AsBool == true)
                {
                    currentLorrenValue += 1;
                }
                if (DialogueLua.GetVariable("DecisionsVar.Turn08_IndustrialExpansion_Automative").AsBool == true || DialogueLua.GetVariable("DecisionsVar.Turn08_IndustrialExpansion_Electronics").AsBool == true)
                {
                    currentLorrenValue += 1;
                }
                // Replaces the boolean with this integer count.
                DialogueLua.SetVariable("SuzVar.Economy_Lorren", currentLorrenValue);


                shouldSaveVariables = true;
            }
        }
    }


    void Hotfix_Decisions_2ndProject()
    {
        if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Release")
        {
            if (variableManager == null)
            {
                // Looked up by object name once and cached in the field, so the later fixes reuse
                // it.
                variableManager = GameObject.Find("VariableManager").GetComponent<VariableManager>();
            }


            if (variableManager == null) //if not initialized, return
            {
                return;
            }


            // Each lookup yields the first decision with that exact name, or null, and a null
            // decision is skipped below.
            Decision decision1 = variableManager.allDecisions.Find(d => d.decisionName == "Economic Investment Project");
            Decision decision2 = variableManager.allDecisions.Find(d => d.decisionName == "Award Company Contract");


            // The outer test makes SaveDecisions run only when at least one token actually
            // changes, so later runs do not rewrite the data.
            if ((decision1 != null && decision1.tokenName != "Holsord") || (decision2 != null && decision2.tokenName != "Holsord"))
            {
                if (decision1 != null && decision1.tokenName != "Holsord")
                {
                    decision1.tokenName = "Holsord";
                }
                if (decision2 != null && decision2.tokenName != "Holsord")
                {
                    decision2.tokenName = "Holsord";
                }


                variableManager.SaveDecisions();
            }
        }
    }

    void Hotfix_Conversation_MilitaryParade()
    {
        if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Release")
        {
            if (variableManager == null)
            {
                variableManager = GameObject.Find("VariableManager").GetComponent<VariableManager>();
            }


            if (variableManager == null) //if not initialized, return
            {
                return;
            }


            Conversation conversation1 = variableManager.allConversations.Find(c => c.conversationName == "Story/Turn09/SnO_MilitaryParade");
            Conversation conversation2 = variableManager.allConversations.Find(c => c.conversationName == "Story/Turn09/SnO_MilitaryParade");


            if ((conversation1 != null && conversation1.tokenName != "Holsord") || (conversation2 != null && conversation2.tokenName != "Holsord"))
            {
                if (conversation1 != null && conversation1.tokenName != "Holsord")
                {
                    conversation1.tokenName = "Holsord";
                }
                if (conversation2 != null && conversation2.tokenName != "Holsord")
                {
                    conversation2.tokenName = "Holsord";
                }


                // Persisted through VariableManager, separately from the Lua save in
                // ApplyHotfixes.
                variableManager.SaveConversations();
            }
        }
    }

    void Hotfix_Conversation_PresidentialPowers()
    {
        if (PersistenceManager.instance.suzerainBuildConfiguration.mode == "Release")
        {
            //Occurs when it does get fixed, but the player's variables are not updated (even though the game condition is true)
            //This means they can't replay the conversation.
            if (DialogueLua.GetVariable("GameCondition.Turn08_A_PresidentialPowers").AsBool)
            {
                if (DialogueLua.GetVariable("ReformsVar.Reform_Court_Success").AsBool == true)
                {
                    if (DialogueLua.GetVariable("ReformsVar.Law_Decrees_Removed").AsBool == true)
                    {
                        // While the conditions hold, this is set on every run and each run saves
                        // again.
                        DialogueLua.SetVariable("GameCondition.Turn08_A_PostDecrees", true);
                        shouldSaveVariables = true;
                    }
                }
            }
        }
    }
}
