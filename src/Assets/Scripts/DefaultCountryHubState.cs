/*
 * Fills the plain country hub state with the country object's name, logging any failure as a stack
 * trace.
 */
using System;
using TMPro;
using UnityEngine;

public class DefaultCountryHubState : MonoBehaviour
{
    public TextMeshProUGUI countryName;

    public void OpenDefaultCountryHubState(GameObject country)
    {
        try
        {
            countryName.text = country.name;
        }
        catch (Exception ex)
        {
            Log.Error($"{ex.StackTrace}");
        }
    }
}
