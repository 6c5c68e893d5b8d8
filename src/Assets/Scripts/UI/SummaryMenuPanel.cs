/*
 * Tab bar for the summary screen: each tab change hides every panel, shows the chosen one and
 * moves the animator on-state to the toggle the ToggleGroup reports as active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SummaryMenuPanel : MonoBehaviour
{
    public List<GameObject> panels;
    public List<GameObject> toggles;

    private void Start()
    {
        // Marks the first toggle as on at start, so at least one toggle must be assigned.
        toggles[0].GetComponent<Animator>().SetBool("IsToggleOn", true);
    }

    public void OnTabChange(GameObject panelToOpen)
    {
        foreach (var panel in panels)
        {
            panel.SetActive(false);
        }

        panelToOpen.SetActive(true);

        foreach (var toggle in toggles)
        {
            toggle.GetComponent<Animator>().SetTrigger("Normal");
            toggle.GetComponent<Animator>().SetBool("IsToggleOn", false);
        }

        // Because every toggle was cleared just above, only the one the ToggleGroup reports as
        // active ends up on.
        GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault().GetComponent<Animator>().SetBool("IsToggleOn", true);
    }
}
