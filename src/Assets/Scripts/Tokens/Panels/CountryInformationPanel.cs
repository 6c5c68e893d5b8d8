/*
 * Fills and animates the panel that describes one country token. Text fields come from the first
 * entry of the token's countryDetails, sprites are picked by the token's GameObject name, and a
 * military rating is worked out from Dialogue System variables. Closing resets the token's
 * Animator bools and re-enables indicators. The container is hidden after
 * countryInformationPanelAnimationTime unless the panel was opened again meanwhile. The Update
 * methods keep three copies of a country's details in step (the panel text, the token's details
 * and VariableManager.allCountryDetails) and then save them.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;

public class CountryInformationPanel : MonoBehaviour
{
    /// <summary>
    /// Guards open and close. An open while this is true is ignored, so another token cannot
    /// replace the shown one until the panel is closed.
    /// </summary>
    public bool isCountryInformationPanelOn = false;
    /// <summary>
    /// Seconds between the Hide trigger and deactivating the container.
    /// </summary>
    public float countryInformationPanelAnimationTime = 0.1f;

    #region GameObject References
    // `GameObject` references:
    public InputManager inputManager;
    public TokenManager tokenManager;
    public RightPanel rightPanel;
    public CodexMain codexMain;
    public GameObject codexPanel;
    public GameObject countryInformationContainer;
    public VariableManager variableManager;
    public SoundEffectManager soundEffectManager;
    /// <summary>
    /// Token on display. CloseCountryInformationPanel and GoToCodexEntryPage read it, and it stays
    /// set after close.
    /// </summary>
    public GameObject country = null;
    private float offsetYZoom = 0f;
    #endregion

    #region UI Text Elements
    // UI Text Elements:
    public GameObject header;
    public GameObject motto;
    public GameObject description;
    public GameObject population;
    public GameObject gdp;
    public GameObject capital;
    public GameObject area;
    public GameObject president;
    /// <summary>
    /// Written only by the Set...Military methods, never from countryDetails.
    /// </summary>
    public GameObject military;
    public GameObject government;
    public GameObject relationship;
    public GameObject banner;
    public GameObject avatar;
    public GameObject backdrop;
    #endregion

    #region Sprites
    // `Sprite` References:
    public Sprite lespiaBanner;
    public Sprite valgslandBanner;
    public Sprite agnoliaBanner;
    public Sprite wehlenBanner;
    public Sprite rumburgBanner;

    public Sprite lespiaAvatar;
    public Sprite valgslandAvatar;
    public Sprite agnoliaAvatar;
    public Sprite wehlenAvatar;
    public Sprite rumburgAvatar;

    public Sprite lespiaBackdrop;
    public Sprite valgslandBackdrop;
    public Sprite agnoliaBackdrop;
    public Sprite wehlenBackdrop;
    public Sprite rumburgBackdrop;
    #endregion

    #region Colors
    // Colors:
    public Color goodRelationsColor;
    public Color neutralRelationsColor;
    public Color badRelationsColor;
    /// <summary>
    /// Color of the "Strong" military rating.
    /// </summary>
    public Color orangeColor;
    #endregion
    public CameraController cameraController;

    /// <summary>
    /// Each text field repeats GetComponent and FirstOrDefault on the token. A token without a
    /// CountryToken or with an empty countryDetails list throws a NullReferenceException, which is
    /// caught and logged after the flag is set and the container is shown.
    /// </summary>
    public void OpenCountryInformationPanel(GameObject country)
    {
        try
        {
            if (!isCountryInformationPanelOn)
            {
                this.country = country;
                isCountryInformationPanelOn = true;
                countryInformationContainer.SetActive(true);
                countryInformationContainer.GetComponent<Animator>().SetTrigger("Show");

                header.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().displayName;
                motto.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().motto;
                description.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().description;
                population.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().population;
                gdp.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().gdp;
                capital.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().capital;
                area.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().area;
                president.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().president;
                government.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().government;
                relationship.GetComponent<TextMeshProUGUI>().text = country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().relationship;
                // The comparisons are exact and case-sensitive. A relationship other than Good,
                // Allied, Neutral or Bad sets no color, so the text keeps the color it had for the
                // previous country.
                if (country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().relationship == "Good" || country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().relationship == "Allied")
                {
                    relationship.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
                } 
                else if (country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().relationship == "Neutral")
                {
                    relationship.GetComponent<TextMeshProUGUI>().color = neutralRelationsColor;
                } 
                else if (country.GetComponent<CountryToken>().countryDetails.FirstOrDefault().relationship == "Bad")
                {
                    relationship.GetComponent<TextMeshProUGUI>().color = badRelationsColor;
                }

                // A token whose name matches none of these keeps the previous country's avatar,
                // banner, backdrop and military text.
                if (country.name == "Agnolia")
                {
                    avatar.GetComponent<Image>().sprite = agnoliaAvatar;
                    banner.GetComponent<Image>().sprite = agnoliaBanner;
                    backdrop.GetComponent<Image>().sprite = agnoliaBackdrop;
                    SetAgnoliaMilitary();
                }
                else if (country.name == "Lespia")
                {
                    avatar.GetComponent<Image>().sprite = lespiaAvatar;
                    banner.GetComponent<Image>().sprite = lespiaBanner;
                    backdrop.GetComponent<Image>().sprite = lespiaBackdrop;
                    SetLespiaMilitary();
                }
                else if (country.name == "Rumburg")
                {
                    avatar.GetComponent<Image>().sprite = rumburgAvatar;
                    banner.GetComponent<Image>().sprite = rumburgBanner;
                    backdrop.GetComponent<Image>().sprite = rumburgBackdrop;
                    SetRumburgMilitary();
                }
                else if (country.name == "Valgsland")
                {
                    avatar.GetComponent<Image>().sprite = valgslandAvatar;
                    banner.GetComponent<Image>().sprite = valgslandBanner;
                    backdrop.GetComponent<Image>().sprite = valgslandBackdrop;
                    SetValgslandMilitary();
                }
                else if (country.name == "Wehlen")
                {
                    avatar.GetComponent<Image>().sprite = wehlenAvatar;
                    banner.GetComponent<Image>().sprite = wehlenBanner;
                    backdrop.GetComponent<Image>().sprite = wehlenBackdrop;
                    SetWehlenMilitary();
                }

                // Tokens without a clip play nothing, and for the others only the clip's name is
                // handed to SoundEffectManager.
                if (country.GetComponent<CountryToken>().countryInformationPanelAudioClip != null)
                {
                    soundEffectManager.PlaySoundEffect(country.GetComponent<CountryToken>().countryInformationPanelAudioClip.name);
                }
            }
            
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// 
    /// Military Tables
    /// 
    /// </summary>
    private void SetAgnoliaMilitary() // Agnolia's military strength changes!
    {
        // Checks run in order and the first match returns. Any Lespia or Valgsland alliance, or
        // joining ATO or CSP, gives Weak. Otherwise the Turn03 budget decrease gives Equivalent,
        // and with none of these the rating is Weak again.
        if (DialogueLua.GetVariable("SuzVar.Lespia_Alliance").AsBool ||
            DialogueLua.GetVariable("SuzVar.Valgsland_Alliance").AsBool ||
            DialogueLua.GetVariable("SuzVar.Joined_ATO").AsBool || // Update 06/15/2023 
            DialogueLua.GetVariable("SuzVar.Joined_CSP").AsBool) // Update 06/15/2023 
        {
            military.GetComponent<TextMeshProUGUI>().text = "Weak";
            military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Turn03_EnT_Military_Budget_Decrease").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Equivalent";
            military.GetComponent<TextMeshProUGUI>().color = neutralRelationsColor;
            return;
        }

        military.GetComponent<TextMeshProUGUI>().text = "Weak";
        military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
    }

    /// <summary>
    /// Joining CSP wins over everything and gives Weak, then a Valgsland alliance gives Equivalent,
    /// then the budget decrease gives Overwhelming, and the default is Strong. For example, with
    /// both Valgsland_Alliance and the budget decrease true the result is Equivalent.
    /// </summary>
    private void SetLespiaMilitary() // Lespia's military strength changes!
    {
        if (DialogueLua.GetVariable("SuzVar.Joined_CSP").AsBool) // Update 06/15/2023 
        {
            military.GetComponent<TextMeshProUGUI>().text = "Weak";
            military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Valgsland_Alliance").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Equivalent";
            military.GetComponent<TextMeshProUGUI>().color = neutralRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Turn03_EnT_Military_Budget_Decrease").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Overwhelming";
            military.GetComponent<TextMeshProUGUI>().color = badRelationsColor;
            return;
        }

        military.GetComponent<TextMeshProUGUI>().text = "Strong";
        military.GetComponent<TextMeshProUGUI>().color = orangeColor;
    }

    /// <summary>
    /// Joining CSP or ATO gives Weak. A Lespia alliance, or a Valgsland alliance while
    /// IsSordlandMilitaryStrong is true, gives Equivalent. An Agnolia alliance while it is true
    /// gives Strong. Anything else is Overwhelming, for example a Valgsland or Agnolia alliance
    /// while one of its three flags is set.
    /// </summary>
    private void SetRumburgMilitary() // Rumburg's military strength does not change.
    {
        if (DialogueLua.GetVariable("SuzVar.Joined_CSP").AsBool || // Update 06/15/2023 
            DialogueLua.GetVariable("SuzVar.Joined_ATO").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Weak";
            military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Lespia_Alliance").AsBool ||
            (DialogueLua.GetVariable("SuzVar.Valgsland_Alliance").AsBool && IsSordlandMilitaryStrong()))
        {
            military.GetComponent<TextMeshProUGUI>().text = "Equivalent";
            military.GetComponent<TextMeshProUGUI>().color = neutralRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Agnolia_Alliance").AsBool &&
            IsSordlandMilitaryStrong())
        {
            military.GetComponent<TextMeshProUGUI>().text = "Strong";
            military.GetComponent<TextMeshProUGUI>().color = orangeColor;
            return;
        }

        military.GetComponent<TextMeshProUGUI>().text = "Overwhelming";
        military.GetComponent<TextMeshProUGUI>().color = badRelationsColor;
    }

    private void SetValgslandMilitary() // Valgsland's military does not change.
    {
        // Joining ATO gives Weak, a Lespia alliance Equivalent, the budget decrease Overwhelming,
        // and the default Strong. Each check returns, so the earlier rule wins when several flags
        // are true.
        if (DialogueLua.GetVariable("SuzVar.Joined_ATO").AsBool) // Update 06/15/2023 
        {
            military.GetComponent<TextMeshProUGUI>().text = "Weak";
            military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Lespia_Alliance").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Equivalent";
            military.GetComponent<TextMeshProUGUI>().color = neutralRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Turn03_EnT_Military_Budget_Decrease").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Overwhelming";
            military.GetComponent<TextMeshProUGUI>().color = badRelationsColor;
            return;
        }

        military.GetComponent<TextMeshProUGUI>().text = "Strong";
        military.GetComponent<TextMeshProUGUI>().color = orangeColor;
    }

    private void SetWehlenMilitary() // Wehlen's military strength does not change.
    {
        // Any of the three alliances, or joining ATO or CSP, gives Weak. Without them the budget
        // decrease gives Equivalent and the default is Weak.
        if (DialogueLua.GetVariable("SuzVar.Lespia_Alliance").AsBool ||
            DialogueLua.GetVariable("SuzVar.Valgsland_Alliance").AsBool ||
            DialogueLua.GetVariable("SuzVar.Agnolia_Alliance").AsBool ||
            DialogueLua.GetVariable("SuzVar.Joined_ATO").AsBool || // Update 06/15/2023 
            DialogueLua.GetVariable("SuzVar.Joined_CSP").AsBool) // Update 06/15/2023 
        {
            military.GetComponent<TextMeshProUGUI>().text = "Weak";
            military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
            return;
        }

        if (DialogueLua.GetVariable("SuzVar.Turn03_EnT_Military_Budget_Decrease").AsBool)
        {
            military.GetComponent<TextMeshProUGUI>().text = "Equivalent";
            military.GetComponent<TextMeshProUGUI>().color = neutralRelationsColor;
            return;
        }

        military.GetComponent<TextMeshProUGUI>().text = "Weak";
        military.GetComponent<TextMeshProUGUI>().color = goodRelationsColor;
    }

    /// <summary>
    /// True only while all three variables read false, so setting any one of them makes it false.
    /// Only SetRumburgMilitary calls it.
    /// </summary>
    private bool IsSordlandMilitaryStrong()
    {
        return
            DialogueLua.GetVariable("SuzVar.Turn03_EnT_Military_Budget_Decrease").AsBool == false &&
            DialogueLua.GetVariable("SuzVar.Turn03_EnT_Military_Budget_Maintain").AsBool == false &&
            DialogueLua.GetVariable("SuzVar.Turn06_SnO_Conscription_Removed").AsBool == false;
    }

    public void CloseCountryInformationPanel()
    {
        try
        {
            // If country is null here, the exception is caught and logged before the flag is
            // cleared, so the panel stays marked on.
            if (isCountryInformationPanelOn)
            {
                country.transform.GetComponent<Animator>().SetBool("isHoveringOver", false);
                country.transform.GetComponent<Animator>().SetBool("isSelected", false);
                tokenManager.EnableAllIndicators();
                StartCoroutine(WaitAndHideCountryInformationPanel());
                isCountryInformationPanelOn = false;
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// The wait sits between two guarded blocks because a yield return cannot be inside a try that
    /// has a catch.
    /// </summary>
    public IEnumerator WaitAndHideCountryInformationPanel()
    {
        try
        {
            countryInformationContainer.GetComponent<Animator>().SetTrigger("Hide");
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
        yield return new WaitForSeconds(countryInformationPanelAnimationTime);
        // The flag is true again if the panel was reopened during the wait. The coroutine then
        // stops and leaves the newly shown container and the camera as they are.
        if (isCountryInformationPanelOn)
        {
            yield break;
        }

        try
        {
            countryInformationContainer.SetActive(false);
            cameraController.ZoomOut();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }   
    }

    /// <summary>
    /// Opens the codex panel first when it is closed, then goes to the entry keyed by the current
    /// token's GameObject name. Before any token has been opened, country is null and the exception
    /// is caught and logged.
    /// </summary>
    public void GoToCodexEntryPage()
    {
        try
        {
            if (!rightPanel.isCodexPanelActive)
            {
                rightPanel.OpenCodexPanel();
            }

            codexMain.GoToCodexEntry(country.name);
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = true;
        }
        catch(System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Writes the value to three places in order: the panel text of the CountryInformationPanel on
    /// this GameObject, the first countryDetails entry of the token found by name, and the
    /// VariableManager entry whose header equals countryName. It then saves. The panel text changes
    /// whether or not that country is on display. If a lookup finds nothing, the exception skips
    /// the later steps and the save.
    /// </summary>
    public void UpdateCountryDescription(string countryName, string description)
    {
        try
        {
            gameObject.GetComponent<CountryInformationPanel>().description.GetComponent<TextMeshProUGUI>().text = description;
            tokenManager.GetTokenByName(countryName).GetComponent<CountryToken>().countryDetails.FirstOrDefault().description = description;
            variableManager.allCountryDetails.Find(c => c.header == countryName).description = description;
            variableManager.SaveCountryDetails();
        }
        catch(System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Same three-step update and save as UpdateCountryDescription, for population.
    /// </summary>
    public void UpdateCountryPopulation(string countryName, string population)
    {
        try
        {
            gameObject.GetComponent<CountryInformationPanel>().population.GetComponent<TextMeshProUGUI>().text = population;
            tokenManager.GetTokenByName(countryName).GetComponent<CountryToken>().countryDetails.FirstOrDefault().population = population;
            variableManager.allCountryDetails.Find(c => c.header == countryName).population = population;
            variableManager.SaveCountryDetails();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Same three-step update and save as UpdateCountryDescription, for GDP.
    /// </summary>
    public void UpdateCountryGdp(string countryName, string gdp)
    {
        try
        {
            gameObject.GetComponent<CountryInformationPanel>().gdp.GetComponent<TextMeshProUGUI>().text = gdp;
            tokenManager.GetTokenByName(countryName).GetComponent<CountryToken>().countryDetails.FirstOrDefault().gdp = gdp;
            variableManager.allCountryDetails.Find(c => c.header == countryName).gdp = gdp;
            variableManager.SaveCountryDetails();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Same three-step update and save, but only the text changes. The color chosen from the
    /// relationship in OpenCountryInformationPanel is not recomputed.
    /// </summary>
    public void UpdateCountryRelationship(string countryName, string relationship)
    {
        try
        {
            gameObject.GetComponent<CountryInformationPanel>().relationship.GetComponent<TextMeshProUGUI>().text = relationship;
            tokenManager.GetTokenByName(countryName).GetComponent<CountryToken>().countryDetails.FirstOrDefault().relationship = relationship;
            variableManager.allCountryDetails.Find(c => c.header == countryName).relationship = relationship;
            variableManager.SaveCountryDetails();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

}
