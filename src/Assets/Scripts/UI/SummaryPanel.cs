/*
 * Builds the end-of-game summary screen from Dialogue System Lua variables.
 * PresidentialDetailsPanel fills a biography card, choosing each field from the first matching
 * flag in a fixed order. SummaryPanel fills the portrait, political compass and that card, plays
 * the show animation and starts the summary music. FinishSummary fades in, waits fadeTime, starts
 * the credits and deactivates itself. When all of a field's flags are false, the field either
 * keeps its existing text or has its section hidden, depending on the field.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class PresidentialDetailsPanel : MonoBehaviour
{
    public TextMeshProUGUI officeTitleText;
    public TextMeshProUGUI inOfficeText;
    public TextMeshProUGUI vicePresidentText;
    public TextMeshProUGUI vicePresidentText2;
    public GameObject succeededBySection;
    public TextMeshProUGUI succeededByText;
    public TextMeshProUGUI bornText;
    public GameObject diedSection;
    public TextMeshProUGUI diedText;
    public TextMeshProUGUI politicalPartyText2;
    public TextMeshProUGUI spouseText;
    public TextMeshProUGUI childrenText;
    public TextMeshProUGUI almaMaterText;

    /// <summary>
    /// Each field reads Lua variables at call time; ShowSummary calls this before the show
    /// animation.
    /// </summary>
    public void InitializePresidentialDetails()
    {
        // A true election flag shows only the start year; otherwise the full term range is shown.
        if (DialogueLua.GetVariable("SuzVar.Epilogue_Election_Win").AsBool)
        {
            officeTitleText.text = "Assumed Office";
            inOfficeText.text = "1954";
        }
        else
        {
            officeTitleText.text = "In Office";
            inOfficeText.text = "1954-1958";
        }
        // The three vice-president flags are checked in order and the first true one wins; if none
        // is true, vicePresidentText2 is left untouched.
        if (DialogueLua.GetVariable("DecisionsVar.Turn08_VPSelection_Albin").AsBool)
        {
            vicePresidentText2.gameObject.SetActive(true);
            vicePresidentText2.text = "Albin Clavin";
        }
        else if (DialogueLua.GetVariable("DecisionsVar.Turn08_VPSelection_Gloria").AsBool)
        {
            vicePresidentText2.gameObject.SetActive(true);
            vicePresidentText2.text = "Gloria Tory";
        }
        else if (DialogueLua.GetVariable("DecisionsVar.Turn08_VPSelection_Lucian").AsBool)
        {
            vicePresidentText2.gameObject.SetActive(true);
            vicePresidentText2.text = "Lucian Galade";
        }
        // Successor chain where the first true condition wins. The six NewPresident flags come
        // first, then a coup split by a relation flag, then a lost war. Last comes an impeachment,
        // whose successor is the chosen vice president, or a fixed name when none was chosen. For
        // example, with Ending_ImpeachmentTrial and the second vice-president flag both true and
        // no earlier flag set, the successor is the second vice-president name. If nothing
        // matches, the whole section is hidden.
        if (DialogueLua.GetVariable("SuzVar.Epilogue_NewPresident_Frens").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Frens Ricter";
        }
        else if (DialogueLua.GetVariable("SuzVar.Epilogue_NewPresident_Kesaro").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Kesaro Kibener";
        }
        else if (DialogueLua.GetVariable("SuzVar.Epilogue_NewPresident_Lileas").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Lileas Graf";
        }
        else if (DialogueLua.GetVariable("SuzVar.Epilogue_NewPresident_Manoly").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Manoly Suheil";
        }
        else if (DialogueLua.GetVariable("SuzVar.Epilogue_NewPresident_PeoplesFront").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Mansoun Leke";
        }
        else if (DialogueLua.GetVariable("SuzVar.Epilogue_NewPresident_Remus").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Remus Holstron";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_Coup").AsBool && DialogueLua.GetVariable("Relations.Iosef_Enemy").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Iosef Lancea";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_Coup").AsBool && !DialogueLua.GetVariable("Relations.Iosef_Enemy").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Valken Kruger";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_RumburgWarLost").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Beatrice Livingston";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_ImpeachmentTrial").AsBool && DialogueLua.GetVariable("DecisionsVar.Turn08_VPSelection_Albin").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Albin Clavin";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_ImpeachmentTrial").AsBool && DialogueLua.GetVariable("DecisionsVar.Turn08_VPSelection_Gloria").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Gloria Tory";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_ImpeachmentTrial").AsBool && DialogueLua.GetVariable("DecisionsVar.Turn08_VPSelection_Lucian").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Lucian Galade";
        }
        else if (DialogueLua.GetVariable("SuzVar.Ending_ImpeachmentTrial").AsBool)
        {
            succeededBySection.gameObject.SetActive(true);
            succeededByText.text = "Petr Vectern";
        }
        else
        {
            succeededBySection.gameObject.SetActive(false);
        }
        // Birthplace falls back to the third option when neither of the first two flags is set;
        // the alma mater below works the same way.
        if (DialogueLua.GetVariable("ProVar.Birthplace_Deyr_Poor").AsBool)
        {
            bornText.text = "1908, Deyr";
        }
        else if (DialogueLua.GetVariable("ProVar.Birthplace_Holsord_Middle").AsBool)
        {
            bornText.text = "1908, Holsord";
        }
        else
        {
            bornText.text = "1908, Lachaven";
        }
        // The died section is only switched on here, never off, so its scene state stays when the
        // flag is false.
        if (DialogueLua.GetVariable("SuzVar.Epilogue_Election_Death").AsBool)
        {
            diedSection.gameObject.SetActive(true);
            diedText.text = "1958, Holsord";
        }
        // Existing-party flags are checked before new-party flags; with none set, the party line
        // keeps its previous state.
        if (DialogueLua.GetVariable("SuzVar.JoinParty_PFJP").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "PFJP";
        }
        else if (DialogueLua.GetVariable("SuzVar.JoinParty_NFP").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "NFP";
        }
        else if (DialogueLua.GetVariable("SuzVar.JoinParty_WPB").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "WPB";
        }
        else if (DialogueLua.GetVariable("SuzVar.JoinParty_CPS").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "CPS";
        }
        else if (DialogueLua.GetVariable("SuzVar.NewParty_DemocratParty").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "DP";
        }
        else if (DialogueLua.GetVariable("SuzVar.NewParty_LiberalParty").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "LP";
        }
        else if (DialogueLua.GetVariable("SuzVar.NewParty_MaroonParty").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "MP";
        }
        else if (DialogueLua.GetVariable("SuzVar.NewParty_PeoplesParty").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "PP";
        }
        else if (DialogueLua.GetVariable("SuzVar.NewParty_SordishProsperityParty").AsBool)
        {
            politicalPartyText2.gameObject.SetActive(true);
            politicalPartyText2.text = "SPP";
        }
        if (DialogueLua.GetVariable("Relations.Monica_Divorce").AsBool)
        {
            // The size tag is TextMeshPro rich text that shrinks the note after the name.
            spouseText.text = "Monica Rayne <size=16>(divorced)</size>";
        }
        else
        {
            spouseText.text = "Monica Rayne";
        }
        // Children text is written only in the deceased case; otherwise its existing text stays.
        if (DialogueLua.GetVariable("SuzVar.Franc_Died").AsBool)
        {
            childrenText.text = "Franc Rayne <size=16>(deceased)</size>";
        }
        if (DialogueLua.GetVariable("ProVar.Studyplace_Deyr_History").AsBool)
        {
            almaMaterText.text = "DUAC (History)";
        }
        else if (DialogueLua.GetVariable("ProVar.Studyplace_Holsord_Law").AsBool)
        {
            almaMaterText.text = "HSU (Law)";
        }
        else
        {
            almaMaterText.text = "LBS (Economics)";
        }
    }
}

public class SummaryPanel : MonoBehaviour
{
    public Animator summaryAnimatorController;
    public CharacterCustomizationManager characterCustomizationManager;
    public EpilogueManager epilogueManager;
    public Animator fade;
    public float fadeTime;
    public PoliticalCompass politicalCompass;
    public PresidentialDetailsPanel presidentialDetailsPanel;
    public TooltipManager tooltipManager;

    /// <summary>
    /// Portrait, compass and details are filled before the Show trigger, so the panel animates in
    /// already populated.
    /// </summary>
    public void ShowSummary() 
    {
        characterCustomizationManager.InitializePortrait();
        // Passes the SuzVar.Capitalist and SuzVar.Democratic values as integers.
        politicalCompass.InitializePoliticalCompass(DialogueLua.GetVariable("SuzVar.Capitalist").AsInt, DialogueLua.GetVariable("SuzVar.Democratic").AsInt);
        presidentialDetailsPanel.InitializePresidentialDetails();
        summaryAnimatorController.SetTrigger("Show");
        StartCoroutine(epilogueManager.FadeToSummaryMusic());
    }

    public void FinishSummary() 
    {
        // Clears any pending FadeOut trigger first; Animator triggers stay set until consumed, so
        // a leftover FadeOut could fire after FadeIn.
        fade.ResetTrigger("FadeOut");
        fade.SetTrigger("FadeIn");
        StartCoroutine(WaitForFadeThenStartCredits());
    }

    /// <summary>
    /// After fadeTime seconds, starts the credits, reverses the fade and hides the tooltip.
    /// </summary>
    IEnumerator WaitForFadeThenStartCredits() 
    {
        yield return new WaitForSeconds(fadeTime);
        epilogueManager.StartCredits();
        epilogueManager.disableMainMenu = true;
        fade.ResetTrigger("FadeIn");
        fade.SetTrigger("FadeOut");
        tooltipManager.HideTooltipOnExit();
        // Deactivation comes last because Unity stops an object's coroutines when it is
        // deactivated.
        gameObject.SetActive(false);
    }
}
