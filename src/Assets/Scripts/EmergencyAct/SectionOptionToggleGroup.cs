/*
 * Makes buttonToEnable interactable only while at least one toggle in the group is on. With no
 * button assigned, it does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SectionOptionToggleGroup : MonoBehaviour
{
    public List<Toggle> toggles = new List<Toggle>();
    public Button buttonToEnable;

    public void OnToggleValueChanged()
    {
        if (buttonToEnable != null)
        {
            if (toggles.Any(toggle => toggle.isOn))
            {
                buttonToEnable.interactable = true;
            }
            else
            {
                buttonToEnable.interactable = false;
            }
        }
    }
}
