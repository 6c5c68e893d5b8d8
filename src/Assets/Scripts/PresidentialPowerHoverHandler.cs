/*
 * Shows a tooltip for a presidential power toggle while the pointer is over it, and hides it on
 * click or exit. GetTooltipText picks the text from the sibling PresidentialPower and Toggle
 * components and from Dialogue System Lua variables. A toggle locked only by the selection limit,
 * a toggle disabled by its condition, and an enabled toggle each get their own text.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PresidentialPowerHoverHandler: MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
    public TooltipManager tooltipManager;
    public PresidentialPowerDecreeRequirement presidentialPowerDecreeRequirement;
    /// <summary>
    /// When the power is condition-disabled and ReformsVar.Autocrat_CourtVote_Success is true, this
    /// flag selects the autocrat-opposed text.
    /// </summary>
    public bool isOldGuardAgainstPower;
    /// <summary>
    /// Default text for an enabled power; GetTooltipText may overwrite it for three specific power
    /// variables, and the overwrite stays for later hovers.
    /// </summary>
    public string hoverTooltipText;
    public string defaultDisabledTooltipText;
    public string autocratOpposedDisabledTooltipText;
    public string strongerDecreeDisabledTooltipText;
    public string defaultDecreeDisabledTooltipText;
    public string exceededMaxAmountTooltipText;

    public void OnPointerEnter(PointerEventData eventData)
    {
        tooltipManager.ShowTooltipOnHoverWithPreferredWidth(GetTooltipText());
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        tooltipManager.HideTooltipOnExit();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tooltipManager.HideTooltipOnExit();
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins. A toggle that is not
    /// condition-disabled but is non-interactable means the three-selection limit was reached,
    /// because ResetButtonStates locks unselected toggles at that point. For example, a
    /// condition-disabled power marked isOldGuardAgainstPower gets the autocrat text even when its
    /// decree requirement is also unmet.
    /// </summary>
    string GetTooltipText()
    {
        if (!GetComponent<PresidentialPower>().isDisabledDueToCondition && !GetComponent<Toggle>().interactable)
        {
            return exceededMaxAmountTooltipText;
        }
        else if (GetComponent<PresidentialPower>().isDisabledDueToCondition)
        {
            if (DialogueLua.GetVariable("ReformsVar.Autocrat_CourtVote_Success").AsBool && isOldGuardAgainstPower)
            {
                return autocratOpposedDisabledTooltipText;
            }
            else if (!DialogueLua.GetVariable("PoliciesVar.Law_Decree_Stronger").AsBool && presidentialPowerDecreeRequirement == PresidentialPowerDecreeRequirement.Stronger)
            {
                return strongerDecreeDisabledTooltipText;
            }
            else if (!DialogueLua.GetVariable("PoliciesVar.Law_Decree_Default").AsBool && presidentialPowerDecreeRequirement == PresidentialPowerDecreeRequirement.Default)
            {
                return defaultDecreeDisabledTooltipText;
            }
            else
            {
                return defaultDisabledTooltipText;
            }
        }
        else
        {
            // Enabled powers: the three variables compared below have condition-dependent text
            // written into hoverTooltipText, and any other power returns the field unchanged.
            PresidentialPower presidentialPower = GetComponent<PresidentialPower>();
            // The Bergia text replaces the default only once the court vote variable is true, and
            // this method never restores the earlier text.
            if (presidentialPower.presidentialPowerVariable == "ReformsVar.PresiPower_Strong_BergiaSpecialZone")
            {
                if (DialogueLua.GetVariable("ReformsVar.Autocrat_CourtVote_Success").AsBool)
                {
                    hoverTooltipText = "Bergia is a volatile region and seeks special administrative attention. By passing a new decree designating it a Special Zone, the administration can assign extraordinary privileges to increase the executive authority of the governor.";
                }
            }
            if (presidentialPower.presidentialPowerVariable == "ReformsVar.PresiPower_Weak_FreeMedicine")
            {
                // The budget cost in the text depends on the privatisation variable: -2 when it is
                // true, -1 otherwise. The education power below follows the same rule.
                if (DialogueLua.GetVariable("PoliciesVar.Welfare_HealthPrivatisation").AsBool)
                {
                    hoverTooltipText = "Prescription medicine in Sordland is partially paid by the Ministry of Health according to the importance of the medication. The price has even gone up due to our privatisation. A new decree would allow all citizens to get their medication completely for free. <br><br><b>[-2 Government Budget]</b>";
                }
                else
                {
                    hoverTooltipText = "Prescription medicine in Sordland is partially paid by the Ministry of Health according to the importance of the medication. A new decree would allow all citizens to get their medication completely for free. <br><br><b>[-1 Government Budget]</b>";
                }
            }
            if (presidentialPower.presidentialPowerVariable == "ReformsVar.PresiPower_Default_RuralEducationInstitutes")
            {
                if (DialogueLua.GetVariable("PoliciesVar.Welfare_EducationPrivatisation").AsBool)
                {
                    hoverTooltipText = "Sordland lacks technical and theoretical institutes for rural regions causing people to migrate to cities for opportunities. A new directive would see the construction of hundreds of education institutes that would teach the rural population in technical and theoretical skills. <br><br><b>[-2 Government Budget]</b>";
                }
                else
                {
                    hoverTooltipText = "Sordland lacks technical and theoretical institutes for rural regions causing people to migrate to cities for opportunities. A new directive would see the construction of hundreds of education institutes that would teach the rural population in technical and theoretical skills. <br><br><b>[-1 Government Budget]</b>";
                }
            }

            return hoverTooltipText;
        }
    }
}
