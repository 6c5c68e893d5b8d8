/*
 * Fills the hub header for a city: its name, plus the capitol icon only when the city's GameObject
 * is named Holsord.
 */
using System;
using UnityEngine;
using TMPro;

public class DefaultCityHubState : MonoBehaviour
{
    public TextMeshProUGUI cityName;
    public GameObject capitolIcon;

    public void OpenDefaultCityHubState(GameObject city)
    {
        try
        {
            if (city.name == "Holsord") { capitolIcon.SetActive(true); }
            else { capitolIcon.SetActive(false); }
            cityName.text = city.name;
        }
        catch (Exception e) { Log.Error(e.StackTrace); }
    }
}
