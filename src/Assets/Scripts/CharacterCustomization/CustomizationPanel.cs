/*
 * Runs the character customization screen. On open it copies each option list from the
 * customization manager into its option picker and plays the show animation. On close it stores
 * each picker's index as a Dialogue System Lua variable and marks customization complete. It then
 * snapshots the Dialogue System save data into the first user settings entry and writes it to
 * disk. After promisesPanelDelay seconds it turns the cursor on and opens the promises panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using PixelCrushers.DialogueSystem;

public class CustomizationPanel : MonoBehaviour
{
    public CharacterCustomizationManager characterCustomizationManager;

    public HairStyleOption hairStyleOption;
    public FacialHairOption facialHairOption;
    public AccessoriesOption accessoriesOption;
    public BackgroundOption backgroundOption;
    public AttireOption attireOption;

    public float promisesPanelDelay;
    public PromisesPanel promisesPanel;

    public void OpenCustomizationPanel()
    {
        // The lists are assigned before the panel is shown, so each picker cycles through the
        // manager's current entries.
        hairStyleOption.customizationHairs = characterCustomizationManager.customizationHairs;
        facialHairOption.customizationFacialHairs = characterCustomizationManager.customizationFacialHair;
        accessoriesOption.customizationAccessories = characterCustomizationManager.customizationAccessories;
        backgroundOption.customizationBackgrounds = characterCustomizationManager.customizationBackgrounds;
        attireOption.customizationAttires = characterCustomizationManager.customizationAttires;

        GetComponent<Animator>().SetTrigger("Show");
    }

    public void CloseCustomizationPanel()
    {
        DialogueLua.SetVariable("CustomizationVar.HairStyle", hairStyleOption.currentOptionIndex);
        DialogueLua.SetVariable("CustomizationVar.FacialHair", facialHairOption.currentOptionIndex);
        DialogueLua.SetVariable("CustomizationVar.Accessories", accessoriesOption.currentOptionIndex);
        DialogueLua.SetVariable("CustomizationVar.Background", backgroundOption.currentOptionIndex);
        DialogueLua.SetVariable("CustomizationVar.Attire", attireOption.currentOptionIndex);
        DialogueLua.SetVariable("CustomizationVar.CustomizationCompleted", true);

        // The snapshot is taken after the variables above are set, so it includes the chosen
        // indices and the completion flag.
        PersistenceManager.instance.suzerainUserSettings[0].savedGameVariables = PixelCrushers.DialogueSystem.PersistentDataManager.GetSaveData();
        PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);

        GetComponent<Animator>().SetTrigger("Hide");

        StartCoroutine(WaitAndShowPromisesPanel());
    }

    IEnumerator WaitAndShowPromisesPanel()
    {
        yield return new WaitForSeconds(promisesPanelDelay);

        // Any exception while turning on the cursor or opening the promises panel is logged with
        // its stack trace.
        try
        {
            GameManager.instance.isCursorOn = true;
            promisesPanel.OpenPromisesPanel();
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }    
}
