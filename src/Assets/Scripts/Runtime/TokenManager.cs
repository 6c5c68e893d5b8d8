/*
 * Keeps the map tokens in three lists: allTokens for lookup by name, and cityTokens and
 * countryTokens for bulk changes. Bulk methods use the Token component on city objects and
 * CountryToken on country objects. Each bulk method wraps its whole loop in one try block, so an
 * error on one token skips every token after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TokenManager : MonoBehaviour
{
    public GameObject tokenContainer;
    public List<GameObject> allTokens;
    public List<GameObject> cityTokens;
    public List<GameObject> countryTokens;

    public GameObject GetTokenByName(string name)
    {
        try
        {
            // Returns the first token with exactly this object name, or null when none matches.
            return allTokens.Find(t => t.name == name);
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
            return null;
        }
    }

    public void EnableAllIndicators()
    {
        try
        {
            foreach (GameObject cityGameObject in cityTokens)
            {
                // Every city object needs a Token component and every country object a
                // CountryToken; otherwise GetComponent returns null and the loop stops at that
                // token.
                cityGameObject.GetComponent<Token>().EnableIndicators();
            }
            foreach (GameObject countryGameObject in countryTokens)
            {
                countryGameObject.GetComponent<CountryToken>().EnableIndicators();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void DisableAllIndicators()
    {
        try
        {
            foreach (GameObject cityGameObject in cityTokens)
            {
                cityGameObject.GetComponent<Token>().DisableIndicators();
            }
            foreach (GameObject countryGameObject in countryTokens)
            {
                countryGameObject.GetComponent<CountryToken>().DisableIndicators();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    /// <summary>
    /// Clears the selection and hover flags on every enabled token animator in both lists.
    /// </summary>
    public void ResetAllTokenAnimations()
    {
        SetAllTokenAnimationBoolToValue("isSelected", false);
        SetAllTokenAnimationBoolToValue("isHoveringOver", false);
    }

    public void SetAllTokenAnimationBoolToValue(string variable, bool value)
    {
        try
        {
            foreach (GameObject cityGameObject in cityTokens)
            {
                // Disabled animators are skipped and keep whatever parameter value they had.
                if (cityGameObject.transform.GetComponent<Animator>().enabled)
                {
                    cityGameObject.transform.GetComponent<Animator>().SetBool(variable, value);
                }
            }
            foreach (GameObject countryGameObject in countryTokens)
            {
                if (countryGameObject.transform.GetComponent<Animator>().enabled)
                {
                    countryGameObject.transform.GetComponent<Animator>().SetBool(variable, value);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
