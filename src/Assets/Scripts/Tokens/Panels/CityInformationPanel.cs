/*
 * Shows a detail panel for a city token, fills its labels from the token's first cityDetails
 * entry, and sends edits to description, population and GDP back to that entry, to the matching
 * VariableManager record and to saved data. Population and GDP ranks are recomputed across all
 * city tokens before display and after each edit, by sorting parsed values in descending order.
 * Opening sets the city field and an on flag that closing clears. Hiding runs through a coroutine
 * that waits for the animation before deactivating the container and zooming the camera out. Each
 * public method catches exceptions and logs their stack trace.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Collections;

public class CityInformationPanel : MonoBehaviour
{
    /// <summary>
    /// Stops a second open or a double close, and the hide coroutine reads it after its wait to
    /// tell whether the panel was reopened in the meantime.
    /// </summary>
    public bool isCityInformationPanelOn = false;
    /// <summary>
    /// Seconds the hide coroutine waits after the Hide trigger before deactivating the container.
    /// </summary>
    public float cityInformationPanelAnimationTime = 0.1f;
    public List<CityImage> cityImages = new List<CityImage>();
    public InputManager inputManager;
    public TokenManager tokenManager;
    public RightPanel rightPanel;
    public CodexMain codexMain;
    public GameObject codexPanel;
    public GameObject cityInformationContainer;
    public VariableManager variableManager;
    public SoundEffectManager soundEffectManager;
    /// <summary>
    /// Token currently shown; closing clears its Animator flags, and its name picks the codex entry
    /// and the subheader color.
    /// </summary>
    public GameObject city;
    public float offsetY;
    public GameObject header;
    public GameObject subheader;
    public GameObject cityImage;
    public GameObject description;
    public GameObject population;
    public GameObject populationRank;
    public GameObject gdp;
    public GameObject gdpRank;
    public GameObject metroArea;
    public GameObject elevation;
	public Color agnlandColor;
	public Color gelslandColor;
	public Color lorrenColor;
	public Color gruniColor;
	public Color bergiaColor;
    public Color greaterHolsordColor;
    public Color nargisColor;
    public CameraController cameraController;

    /// <summary>
    /// Does nothing while the panel is already on, so a second city can't replace the first until
    /// it closes. Ranks are recomputed first so the rank labels reflect the current values of all
    /// cities.
    /// </summary>
    public void OpenCityInformationPanel(GameObject city)
    {
        try
        {
            if (!isCityInformationPanelOn)
            {
                this.city = city;
                isCityInformationPanelOn = true;

                UpdatePopulationRank();
                UpdateGdpRank();

                cityInformationContainer.SetActive(true);
                Animator animator = cityInformationContainer.GetComponent<Animator>();
                animator.SetTrigger("Show");

                // Every label reads the first cityDetails entry of the token; population and GDP
                // get fixed text added around the stored string.
                header.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().header;
                subheader.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().subheader;
                description.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().description;
                population.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().population + " Million";
                populationRank.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().populationRank;
                gdp.GetComponent<TextMeshProUGUI>().text = "SR " + city.GetComponent<Token>().cityDetails.FirstOrDefault().gdp + " Billion";
                gdpRank.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().gdpRank;
                metroArea.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().metroArea;
                elevation.GetComponent<TextMeshProUGUI>().text = city.GetComponent<Token>().cityDetails.FirstOrDefault().elevation;

                // The city name picks one of seven subheader colors; a name in none of the groups
                // keeps the color left by the previous open.
                if (city.name == "Laren" || city.name == "Arvory" || city.name == "Lenkurg")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = agnlandColor;
                }
                else if (city.name == "Estord" || city.name == "Lachaven" || city.name == "Nargis")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = nargisColor;
                }
                else if (city.name == "Erzaren" || city.name == "Deyr" || city.name == "Sarna" || city.name == "Ribel" || city.name == "Uziren")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = bergiaColor;
                }
                else if (city.name == "Gelsord" || city.name == "Ribery" || city.name == "Antel")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = gelslandColor;
                }
                else if (city.name == "Holsord" || city.name == "Anrica" || city.name == "Conriat" || city.name == "Erlory" || city.name == "Jen")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = greaterHolsordColor;
                }
                else if (city.name == "Morna" || city.name == "Morbel" || city.name == "Vesord")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = lorrenColor;
                }
                else if (city.name == "Borin" || city.name == "Benfi" || city.name == "Leiren")
                {
                    subheader.GetComponent<TextMeshProUGUI>().color = gruniColor;
                }

                // The sound effect manager is given the clip's name, not the clip itself.
                if (city.GetComponent<Token>().cityInformationPanelAudioClip != null)
                {
                    soundEffectManager.PlaySoundEffect(city.GetComponent<Token>().cityInformationPanelAudioClip.name);
                }
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Clears the token's hover and selected animator flags, re-enables all token indicators and
    /// starts the hide coroutine. The on flag drops right after StartCoroutine, which has already
    /// set the Hide trigger because a coroutine runs at once up to its first yield.
    /// </summary>
    public void CloseCityInformationPanel()
    {
        try
        {
            if (isCityInformationPanelOn)
            {
                Animator animator = city.transform.GetComponent<Animator>();
                animator.SetBool("isHoveringOver", false);
                animator.SetBool("isSelected", false);
                tokenManager.EnableAllIndicators();
                StartCoroutine(WaitAndHideCityInformationPanel());
                isCityInformationPanelOn = false;
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public IEnumerator WaitAndHideCityInformationPanel()
    {
        try
        {
            Animator animator = cityInformationContainer.GetComponent<Animator>();
            animator.SetTrigger("Hide");
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }

        yield return new WaitForSeconds(cityInformationPanelAnimationTime);
        // If the panel was reopened during the wait, the container stays active and the camera is
        // left alone; without this check a quick close and reopen would hide the new panel.
        if (isCityInformationPanelOn)
        {
            yield break;
        }

        try
        {
            cityInformationContainer.SetActive(false);
            cameraController.ZoomOut();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Opens the codex panel only when it isn't active, then jumps to the entry named after the
    /// shown city and marks the CodexPanel as on.
    /// </summary>
    public void GoToCodexEntryPage()
    {
        try
        {
            if (!rightPanel.isCodexPanelActive)
            {
                rightPanel.OpenCodexPanel();
            }

            codexMain.GoToCodexEntry(city.name);
            codexPanel.GetComponent<CodexPanel>().isCodexPanelOn = true;
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Writes the new description to three places that must agree: the visible label, the token's
    /// first cityDetails entry, and the VariableManager record whose header equals the city name;
    /// then saves. GetComponent here reads this panel from its own GameObject.
    /// </summary>
    public void UpdateCityDescription(string cityName, string description)
    {
        try
        {
            GetComponent<CityInformationPanel>().description.GetComponent<TextMeshProUGUI>().text = description;
            tokenManager.GetTokenByName(cityName).GetComponent<Token>().cityDetails.FirstOrDefault().description = description;
            variableManager.allCityDetails.Find(c => c.header == cityName).description = description;
            variableManager.SaveCityDetails();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Does the same three-way write as the description, with the number stored as plain text and a
    /// suffix added to the label. Ranks are recomputed before the rank label is read back, so
    /// changing one city's value can shift every other city's rank too.
    /// </summary>
    public void UpdateCityPopulation(string cityName, string population)
    {
        try
        {
            GetComponent<CityInformationPanel>().population.GetComponent<TextMeshProUGUI>().text = population + " Million";
            tokenManager.GetTokenByName(cityName).GetComponent<Token>().cityDetails.FirstOrDefault().population = population;
            variableManager.allCityDetails.Find(c => c.header == cityName).population = population;

            UpdatePopulationRank();
            GetComponent<CityInformationPanel>().populationRank.GetComponent<TextMeshProUGUI>().text = tokenManager.GetTokenByName(cityName).GetComponent<Token>().cityDetails.FirstOrDefault().populationRank;

            variableManager.SaveCityDetails();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Mirrors the population update for GDP: it stores the string, recomputes all GDP ranks, shows
    /// this city's new rank and saves.
    /// </summary>
    public void UpdateCityGdp(string cityName, string gdp)
    {
        try
        {
            GetComponent<CityInformationPanel>().gdp.GetComponent<TextMeshProUGUI>().text = "SR " + gdp + " Billion";
            tokenManager.GetTokenByName(cityName).GetComponent<Token>().cityDetails.FirstOrDefault().gdp = gdp;
            variableManager.allCityDetails.Find(c => c.header == cityName).gdp = gdp;

            UpdateGdpRank();
            GetComponent<CityInformationPanel>().gdpRank.GetComponent<TextMeshProUGUI>().text = tokenManager.GetTokenByName(cityName).GetComponent<Token>().cityDetails.FirstOrDefault().gdpRank;

            variableManager.SaveCityDetails();
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Parses each token's population with the invariant culture, so the decimal separator is
    /// always a dot. It sorts the values in descending order and writes 1-based ranks as strings to
    /// both the token entry and the VariableManager record with the same name. Example: populations
    /// "7", "3.2" and "1.5" become ranks "1", "2" and "3".
    /// </summary>
    private void UpdatePopulationRank()
    {
        try
        {
            Dictionary<GameObject, float> cityToPopulation = new Dictionary<GameObject, float>();

            foreach (GameObject cityToken in tokenManager.cityTokens)
            {
                // Tokens with no cityDetails entry are left out and get no rank.
                if (cityToken.GetComponent<Token>().cityDetails.FirstOrDefault() != null)
                {
                    cityToPopulation.Add(cityToken, float.Parse(cityToken.GetComponent<Token>().cityDetails.FirstOrDefault().population, CultureInfo.InvariantCulture));
                }
            }

            // The sort is stable, so equal values keep their relative order and still get distinct
            // consecutive ranks.
            var orderedCityToPopulation = cityToPopulation.OrderByDescending(ctp => ctp.Value).ToList();

            for (int i = 0; i < orderedCityToPopulation.Count; i++)
            {
                orderedCityToPopulation.ElementAt(i).Key.GetComponent<Token>().cityDetails.FirstOrDefault().populationRank = (i + 1).ToString();
                // An unparsable value throws before any rank is written; a token name with no
                // matching header throws partway through, and later cities keep their old ranks.
                variableManager.allCityDetails.Find(cd => cd.header == orderedCityToPopulation.ElementAt(i).Key.name).populationRank = (i + 1).ToString();
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Applies the same ranking as for population to the GDP strings and gdpRank fields.
    /// </summary>
    private void UpdateGdpRank()
    {
        try
        {
            Dictionary<GameObject, float> cityToGdp = new Dictionary<GameObject, float>();

            foreach (GameObject cityToken in tokenManager.cityTokens)
            {
                if (cityToken.GetComponent<Token>().cityDetails.FirstOrDefault() != null)
                {
                    cityToGdp.Add(cityToken, float.Parse(cityToken.GetComponent<Token>().cityDetails.FirstOrDefault().gdp, CultureInfo.InvariantCulture));
                }
            }

            var orderedCityToGdp = cityToGdp.OrderByDescending(ctp => ctp.Value).ToList();

            for (int i = 0; i < orderedCityToGdp.Count; i++)
            {
                orderedCityToGdp.ElementAt(i).Key.GetComponent<Token>().cityDetails.FirstOrDefault().gdpRank = (i + 1).ToString();
                variableManager.allCityDetails.Find(cd => cd.header == orderedCityToGdp.ElementAt(i).Key.name).gdpRank = (i + 1).ToString();
            }
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}

/// <summary>
/// Serialized pair of a city name and a sprite, editable as list entries in the Inspector.
/// </summary>
[System.Serializable]
public class CityImage
{
    public string cityName;
    public Sprite cityImage;
}
