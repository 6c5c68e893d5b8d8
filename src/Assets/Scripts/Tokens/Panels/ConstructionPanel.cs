/*
 * Tracks city constructions as a saved list and shows one progress slider per city that follows
 * the city's token. Once scene loading ends, LateUpdate loads the saved list a single time and
 * rebuilds sliders for entries still in progress. Starting a construction adds an entry at
 * progress 0, saves it and creates a slider. Progress updates move the slider, and at a value of 1
 * they remove both the entry and the slider. Slider objects are named after the city plus
 * "Construction", and that name is how they are found and deduplicated.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConstructionPanel : MonoBehaviour
{
    public List<Construction> constructions = new List<Construction>();
    public GameObject templateConstruction;
    public List<GameObject> instantiatedConstructions = new List<GameObject>();
    public VariableManager variableManager;
    public SceneLoader sceneLoader;
    public TokenManager tokenManager;

    /// <summary>
    /// Makes the load in LateUpdate happen once for this panel's lifetime.
    /// </summary>
    private bool isConstructionsLoaded = false;

    private void LateUpdate()
    {
        if (!sceneLoader.isLoading && !isConstructionsLoaded)
        {
            constructions = variableManager.LoadConstructions();

            foreach (Construction construction in constructions)
            {
                if (construction.isConstructionInProgress)
                {
                    InstantiateConstructionInProgress(construction.cityName, construction.constructionProgress, construction.constructionName);
                }
            }

            isConstructionsLoaded = true;
        }
    }

    public void StartConstruction(string cityName, string constructionName)
    {
        try
        {
            // Construction names are unique across all cities: a name already in the list is
            // ignored even for another city.
            if (constructions.Find(c => c.constructionName == constructionName) != null)
            {
                return;
            }

            GameObject city = tokenManager.cityTokens.Find(ct => ct.name == cityName);

            if (city == null)
            {
                return;
            }

            Construction newConstruction = new Construction();
            newConstruction.cityName = cityName;
            newConstruction.isConstructionInProgress = true;
            newConstruction.constructionName = constructionName;
            newConstruction.constructionProgress = 0;
            constructions.Add(newConstruction);
            variableManager.SaveConstructions(constructions);

            InstantiateConstruction(city, constructionName);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void UpdateConstructionProgress(string cityName, float constructionProgress)
    {
        try
        {
            // The argument is matched against both the city name and the construction name, so
            // either one finds the entry; the first match wins.
            Construction construction = constructions.Where(c => c.cityName == cityName || c.constructionName == cityName).FirstOrDefault();

            if (construction == null)
            {
                return;
            }

            construction.constructionProgress = constructionProgress;

            // The slider is found by its object name, and GameObject.Find sees only active
            // objects.
            GameObject uiConstructionSlider = GameObject.Find(construction.cityName + "Construction");

            // Without a slider, the new progress is kept in memory but this call returns before
            // saving.
            if (uiConstructionSlider == null || uiConstructionSlider.GetComponentInChildren<Slider>() == null)
            {
                return;
            }

            uiConstructionSlider.GetComponentInChildren<Slider>().value = constructionProgress;

            // The value is read back from the slider, and once it is exactly 1 the construction is
            // finished: its entry and slider are removed and the slider is destroyed at once.
            if (uiConstructionSlider.GetComponentInChildren<Slider>().value == 1)
            {
                constructions.Remove(construction);
                instantiatedConstructions.Remove(uiConstructionSlider);
                DestroyImmediate(uiConstructionSlider);
            }

            variableManager.SaveConstructions(constructions);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Creates at most one slider per city, starting at 0 and labelled with the construction name.
    /// Linking it to the city lets TemplateConstruction place it over the token.
    /// </summary>
    private void InstantiateConstruction(GameObject city, string constructionName)
    {
        try
        {
            if (instantiatedConstructions.Find(ic => ic.transform.name == city.name + "Construction") != null)
            {
                return;
            }

            GameObject templateConstructionObject = Instantiate(templateConstruction);
            templateConstructionObject.SetActive(true);
            templateConstructionObject.GetComponentInChildren<Slider>().value = 0;
            templateConstructionObject.GetComponentInChildren<TextMeshProUGUI>().text = constructionName;
            templateConstructionObject.GetComponent<TemplateConstruction>().city = city;
            templateConstructionObject.transform.SetParent(transform);
            templateConstructionObject.name = city.name + "Construction";

            instantiatedConstructions.Add(templateConstructionObject);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Works like InstantiateConstruction but for a reloaded entry: the city token is looked up by
    /// name, a missing one is skipped, and the slider starts at the saved progress.
    /// </summary>
    private void InstantiateConstructionInProgress(string cityName, float constructionProgress, string constructionName)
    {
        try
        {
            if (instantiatedConstructions.Find(ic => ic.transform.name == cityName + "Construction") != null)
            {
                return;
            }

            GameObject city = tokenManager.cityTokens.Find(ct => ct.name == cityName);

            if (city == null)
            {
                return;
            }

            GameObject templateConstructionObject = Instantiate(templateConstruction);
            templateConstructionObject.SetActive(true);
            templateConstructionObject.GetComponentInChildren<Slider>().value = constructionProgress;
            templateConstructionObject.GetComponentInChildren<TextMeshProUGUI>().text = constructionName;
            templateConstructionObject.GetComponent<TemplateConstruction>().city = city;
            templateConstructionObject.transform.SetParent(transform);
            templateConstructionObject.name = city.name + "Construction";

            instantiatedConstructions.Add(templateConstructionObject);
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
